/*
 * Calls named Parse cloud functions with no parameters and hands each string result to a callback.
 * Each public method starts the shared CallFunction coroutine, which polls the task once per
 * frame, so the callback runs inside a Unity coroutine rather than from the task's own
 * continuation.
 */
using UnityEngine;
using System.Collections;
using Parse;
using System.Collections.Generic;
using UnityEngine.UI;

public class DalrovioParseTool : UnitySingletonG<DalrovioParseTool>
{
    public void getServerTime(System.Action<string> callback)
    {
        StartCoroutine(CallFunction("getServerTime", callback));
    }


    public void markSongPattern(System.Action<string> callback)
    {
        StartCoroutine(CallFunction("markSongPattern", callback));
    }

    public void setsignin(System.Action<string> callback)
    {
        StartCoroutine(CallFunction("setsignin", callback));
    }

    IEnumerator CallFunction(string functionName, System.Action<string> callback)
    {
        // An empty dictionary is passed because none of these cloud functions take parameters.
        var task = ParseCloud.CallFunctionAsync<string>(functionName, new Dictionary<string, object>());

        // Yielding null waits one frame per check, so the frame loop never blocks while the
        // request runs.
        while (!task.IsCompleted)
        {
            yield return null;
        }

        if (task.IsFaulted || task.IsCanceled)
        {
            Debug.LogError("failed");
            foreach (var e in task.Exception.InnerExceptions)
            {
                Debug.LogError(e.Message);
            }
            // A failure reaches the callback as the literal string "failed", so a caller cannot
            // tell it apart from a cloud function that returns that same text.
            callback("failed");
        }
        else
        {
            Debug.Log("success");
            callback(task.Result);
        }
    }

    /// <summary>
    /// Same polling and callback pattern as CallFunction, with the function name fixed.
    /// </summary>
    IEnumerator _getServerTime2(System.Action<string> callback)
    {
        var task = ParseCloud.CallFunctionAsync<string>("getServerTime2", new Dictionary<string, object>());

        while (!task.IsCompleted)
        {
            yield return null;
        }

        if (task.IsFaulted || task.IsCanceled)
        {
            Debug.LogError("failed");
            foreach (var e in task.Exception.InnerExceptions)
            {
                Debug.LogError(e.Message);
            }
            callback("failed");
        }
        else
        {
            Debug.Log("success");
            callback(task.Result);
        }
    }
}
