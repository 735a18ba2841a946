using System;
using UnityEngine;

public static class WWWExtensions
{
    /// <summary>
    /// Calls callback once the request ends: Completed, or Failed when it ended with an error; or
    /// TimeOuted when it has not ended after timeLimitSeconds.
    /// </summary>
    public static void ContinueWith(this WWW request, Action<WWWRespondState> callback, float timeLimitSeconds)
    {
        DeferredRun.Run(() => request.isDone,
            () => callback(string.IsNullOrEmpty(request.error) ? WWWRespondState.Completed : WWWRespondState.Failed),
            () => callback(WWWRespondState.TimeOuted),
            timeLimitSeconds);
    }
}
