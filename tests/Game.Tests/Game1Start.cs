using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The test project's own start (`dotnet Game.Tests.dll …`): the Player at the chapter-1 game, with what the scenes
/// before it set in GameDate (SelectSong: the song, its clip, difficulty, time mode; SelectChapter: suite mode;
/// Chapter1: an event stage), while those scenes are not yet in the build. The other options go to the Player.
///   --own N | --basic N      the player's song in slot N, or built-in song N (SelectSong)
///   --difficulty D           GameDate.Difficulty (SelectSong)
///   --pattern                play the song's saved pattern (SelectSong: a difficulty that has one)
///   --time L                 time mode cut at L seconds (SelectSong)
///   --auto                   GameDate.AutoPlay
///   --suite COUNT            suite mode over the player's songs, COUNT songs (SelectChapter)
///   --event TARGET VALUE     an event stage with its challenge target (Chapter1)
///   --menus SECONDS          time spent in the menus before the game (the game's clock starts with the app)
/// </summary>
public static class Game1Start
{
    public static int Main(string[] args)
    {
        var player = new List<string>();
        var game = new Dictionary<string, string[]>();
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--own": case "--basic": case "--difficulty": case "--time": case "--suite": case "--menus":
                    game[args[i]] = new[] { args[++i] }; break;
                case "--event": game[args[i]] = new[] { args[++i], args[++i] }; break;
                case "--auto": case "--pattern": game[args[i]] = new string[0]; break;
                default:
                    player.Add(args[i]);
                    if (args[i] == "--data") Application.persistentDataPath = Path.GetFullPath(args[i + 1]);
                    if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1], true);
                    break;
            }
        }
        player.Add("--scene");
        player.Add("AudioGame_01-1");
        return MainThread.Run(() =>
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            GameDate.DateInitialLoad();
            Set(game);
            if (game.TryGetValue("--menus", out var menus)) Runtime.Run(float.Parse(menus[0], System.Globalization.CultureInfo.InvariantCulture));
            return GamePlayer.Run(player.ToArray(), new Counts(Console.In), Console.Out);
        });
    }

    static void Set(Dictionary<string, string[]> game)
    {
        if (game.TryGetValue("--difficulty", out var d)) GameDate.Difficulty = int.Parse(d[0]);
        if (game.TryGetValue("--own", out var own))
        {
            int id = int.Parse(own[0]);
            GameDate.UseBasicSong = false;
            GameDate.SongID = id;
            GameDate.AudioName = GameDate.SongDates[id].SongName;
            GameDate.AudioPath = GameDate.SongDates[id].SongPath;
            GameDate.BPM = GameDate.SongDates[id].BPM;
            GameDate.AudioBGClip = AudioClip.FromFile(GameDate.AudioPath);
            GameDate.SongLength = GameDate.AudioBGClip.length;
        }
        if (game.TryGetValue("--basic", out var basic))
        {
            int id = int.Parse(basic[0]);
            GameDate.UseBasicSong = true;
            GameDate.SongID = id;
            GameDate.AudioName = GameDate.BasicSongDates[id].SongName;
            GameDate.AudioPath = GameDate.BasicSongDates[id].SongPath;
            GameDate.BPM = GameDate.BasicSongDates[id].BPM;
            GameDate.AudioBGClip = (AudioClip)Resources.Load(GameDate.AudioPath);
            GameDate.SongLength = GameDate.AudioBGClip.length;
        }
        if (game.TryGetValue("--time", out var time))
        {
            GameDate.TimeMode = true;
            GameDate.TimeModeLength = float.Parse(time[0], System.Globalization.CultureInfo.InvariantCulture);
        }
        if (game.ContainsKey("--auto")) GameDate.AutoPlay = true;
        if (game.ContainsKey("--pattern")) GameDate.NoteCreationMode = CreationNotes.CreationMode.List;
        if (game.TryGetValue("--suite", out var suite))
        {
            GameDate.BasisMode = true;
            GameDate.UseBasicSong = false;
            GameDate.SpMode = false;
            GameDate.ArrowNoteLv = 0;
            GameDate.stageType = GameDate.StageType.SuiteMode;
            GameDate.CalActiveSongID();
            SuiteModeData.SongMaxCount = int.Parse(suite[0]);
            SuiteModeData.initData();
            GameDate.Stage = 0;
            GameDate.chapter = 1;
        }
        if (game.TryGetValue("--event", out var ev))
        {
            GameDate.stageType = GameDate.StageType.Event;
            GameDate.SpMode = true;
            GameDate.targetType = Enum.Parse<GameDate.TargetType>(ev[0]);
            GameDate.TargetVaule = int.Parse(ev[1]);
        }
    }

    // the last note's time, and the song's record of its ready-end and quiet times
    static string Song()
    {
        var date = GameDate.UseBasicSong ? (object)(GameDate.BasicSongDates.Count > GameDate.SongID ? GameDate.BasicSongDates[GameDate.SongID] : null)
            : GameDate.SongDates.Count > GameDate.SongID ? GameDate.SongDates[GameDate.SongID] : null;
        float ready = date is SongDate s ? s.ReadyEndTime : date is BasicSongDate b ? b.ReadyEndTime : 0;
        float quiet = date is SongDate s2 ? s2.QuietTime : date is BasicSongDate b2 ? b2.QuietTime : 0;
        float last = GameDate.NoteList.Count > 0 ? GameDate.NoteList[GameDate.NoteList.Count - 1] : 0;
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, " last={0:0.00} readyend={1:0.00} quiet={2:0.00} rank={3} complete={4:0.00} star={5:0.00}",
            last, ready, quiet, GameDate.Rank, GameDate.Complete, GameDate.StarValue);
    }

    // the ending the scene's EndFX plays: the full-combo gem's picture (0 full combo, 1 all perfect), or the fail effect
    static string End()
    {
        var fx = UnityEngine.Object.FindObjectOfType<EndFX>();
        if (fx == null) return string.Empty;
        if (fx.FailFX.activeSelf) return " end=fail";
        if (fx.GemFX1.activeSelf) return " end=" + fx.Gem.GetComponent<Renderer>().material.mainTexture.name;
        return " end=none";
    }

    /// <summary>The typed commands, with `counts` answered here: the judgements, combo, notes and stage state.</summary>
    class Counts : TextReader
    {
        readonly TextReader input;
        public Counts(TextReader input) { this.input = input; }

        public override string ReadLine()
        {
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() == "counts")
                Console.Out.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "counts: P+={0} P={1} G={2} B={3} M={4} combo={5} max={6} total={7} status={8} ready={9} life={10} suite={11} songs={12}/{13} score={14} pause={15}",
                    GameDate.Perfect_P, GameDate.Perfect, GameDate.Good, GameDate.Bad, GameDate.Miss, GameDate.Combo, GameDate.MaxCombo,
                    GameDate.NoteTotal, GameDate.StageStatu, GameDate.ReadyEnd, StageData.Life, SuiteModeData.NowId,
                    SuiteModeData.SongCount, SuiteModeData.SongMaxCount, SuiteModeData.Score, GameDate.Pause) + Song() + End());
            return line;
        }
    }
}
