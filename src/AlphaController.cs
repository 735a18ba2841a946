/*
 * Fades an AlphaChangeable target to a given alpha over time using a coroutine, then runs an
 * optional callback. Starting a new fade stops the running one and immediately runs that fade's
 * pending callback, so a callback runs once whether its fade completes or is interrupted. The
 * object is activated before the fade starts. SetAlpha needs the target assigned, while the
 * coroutine jumps straight to the callback when the target is null.
 */
using System;
using System.Collections;
using UnityEngine;

public class AlphaController : MonoBehaviour
{
    public const float SHOW_OR_HIDE_DEFAULT_TIME_SECONDS = 0.3f;

    [SerializeField] 
    public AlphaChangeable target;
    
    private Action lastAction;
    private IEnumerator currentChangingStateCoroutine;
    /// <summary>
    /// Starts true, so the first ChangeState goes through StopChangingState, which does nothing
    /// when there is no coroutine and no callback.
    /// </summary>
    private bool isChangeingState = true;

    public void SetAlpha(float targetAlpha)
    {
        target.SetAlpha(targetAlpha);
    }

    public void ChangeState(float targetAlpha, float time = SHOW_OR_HIDE_DEFAULT_TIME_SECONDS, Action afterChangeStateAction = null)
    {
        if (isChangeingState)
        {
            StopChangingState();
        }

        // Activated first because StartCoroutine needs an active GameObject, so a fade can start
        // from a hidden state.
        gameObject.SetActive(true);
        currentChangingStateCoroutine = ChangeState(time, afterChangeStateAction, targetAlpha);
        StartCoroutine(currentChangingStateCoroutine);
    }

    private void StopChangingState()
    {
        if (currentChangingStateCoroutine != null)
        {
            StopCoroutine(currentChangingStateCoroutine);
        }
        
        currentChangingStateCoroutine = null;
        isChangeingState = false;
        if (lastAction != null)
        {
            // The interrupted fade's callback runs here, before the new fade begins.
            lastAction();
            lastAction = null;
        }
    }

    private IEnumerator ChangeState(float time, Action afterChangeStateAction, float targetAlpha)
    {
        isChangeingState = true;

        if (target == null)
        {
            if (afterChangeStateAction != null)
            {
                afterChangeStateAction();
            }
            yield break;
        }
        lastAction = afterChangeStateAction;
        
        float lastTime = 0;
        var currentAlpha = target.GetAlpha();
        // Lerps from the alpha read at the start. With time 0.3, after about 0.15 s the alpha is
        // halfway. A time of 0 skips the loop and sets the target alpha directly.
        while (lastTime < time)
        {
            target.SetAlpha(Mathf.Lerp(currentAlpha, targetAlpha, lastTime / time));
            yield return null;
            // Time is advanced after the yield, so the first frame is drawn at the starting alpha.
            lastTime += Time.deltaTime;
        }
        // The loop exits before the ratio reaches 1, so the exact target alpha is set here.
        target.SetAlpha(targetAlpha);

        // State is cleared before the callback runs, so the callback may start another fade.
        lastAction = null;
        isChangeingState = false;
        currentChangingStateCoroutine = null;
        if (afterChangeStateAction != null)
        {
            afterChangeStateAction();
        }
    }
}
