using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the game's components: the deferred-run helpers, each a coroutine started on this
/// component (so they stop with it, as coroutines do in Unity).
/// </summary>
public class Script : MonoBehaviour
{
    /// <summary>
    /// Calls callback once wait seconds have passed.
    /// </summary>
    protected virtual void RunDeferred(float wait, Action callback)
    {
        StartCoroutine(GetRunDeferred(wait, callback));
    }

    /// <summary>
    /// Calls callback on the first frame exitCondition returns true; it is checked at once, so a
    /// condition already true runs the callback in this frame.
    /// </summary>
    protected void RunDeferred(Func<bool> exitCondition, Action callback)
    {
        StartCoroutine(GetRunDeferred(exitCondition, callback));
    }

    protected void RunNextFrame(Action callback)
    {
        StartCoroutine(NextFrameRun(callback));
    }

    protected void RunAtEndOfFrame(Action callback)
    {
        StartCoroutine(EndOfFrameRun(callback));
    }

    /// <summary>
    /// Calls callback when exitCondition becomes true, or timeOut instead once time seconds have
    /// passed without it.
    /// </summary>
    protected void RunWithTimeOut(Func<bool> exitCondition, Action callback, Action timeOut, float time)
    {
        StartCoroutine(TimeOutRun(exitCondition, callback, timeOut, time));
    }

    /// <summary>
    /// Calls action every frame, starting with this one, until exitTime seconds have passed.
    /// </summary>
    protected void ExecuteUntil(Action action, float exitTime)
    {
        StartCoroutine(UntilTimeRun(action, exitTime));
    }

    /// <summary>
    /// Calls action every frame, starting with this one, while go is active.
    /// </summary>
    protected void ExecuteUntilIsActive(Action action, GameObject go)
    {
        StartCoroutine(WhileActiveRun(action, go));
    }

    /// <summary>
    /// The coroutine of RunDeferred(Func&lt;bool&gt;, Action), not started.
    /// </summary>
    protected IEnumerator GetRunDeferred(Func<bool> exitCondition, Action callback)
    {
        while (!exitCondition())
        {
            yield return null;
        }
        callback();
    }

    /// <summary>
    /// The coroutine of RunDeferred(float, Action), not started.
    /// </summary>
    protected IEnumerator GetRunDeferred(float wait, Action callback)
    {
        yield return new WaitForSeconds(wait);
        callback();
    }

    private IEnumerator NextFrameRun(Action callback)
    {
        yield return null;
        callback();
    }

    private IEnumerator EndOfFrameRun(Action callback)
    {
        yield return new WaitForEndOfFrame();
        callback();
    }

    private IEnumerator TimeOutRun(Func<bool> exitCondition, Action callback, Action timeOut, float time)
    {
        float endTime = Time.time + time;
        while (!exitCondition())
        {
            if (Time.time >= endTime)
            {
                timeOut();
                yield break;
            }
            yield return null;
        }
        callback();
    }

    private IEnumerator UntilTimeRun(Action action, float exitTime)
    {
        float endTime = Time.time + exitTime;
        while (Time.time < endTime)
        {
            action();
            yield return null;
        }
    }

    private IEnumerator WhileActiveRun(Action action, GameObject go)
    {
        while (go != null && go.activeSelf)
        {
            action();
            yield return null;
        }
    }
}
