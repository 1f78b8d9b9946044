// The Player: starts the game at its first scene and feeds it the commands typed on standard input.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        return UnityEngine.MainThread.Run(() => GamePlayer.Run(args, Console.In, Console.Out));
    }
}
