using UnityEngine;

public static partial class Prefabs
{
    /// <summary>The Parse SDK's initializing object, which the chapter scenes make when none is loaded.</summary>
    [Prefab("prefab/Com/ParseInitializeBehaviour")]
    static GameObject ParseInitialize()
    {
        var go = new GameObject("ParseInitializeBehaviour");
        go.AddComponent<Parse.ParseInitializeBehaviour>();
        return go;
    }
}
