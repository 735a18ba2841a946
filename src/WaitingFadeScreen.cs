/*
 * Dims the screen by tweening a black image's alpha between 0 and 0.6 with coroutines. FadeOut
 * darkens and FadeIn clears; FadeIn also plays the animator's FadeIn state. Each call stops any
 * running fade first, so two fades never fight over the color. Passing forced snaps straight to
 * the final color.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WaitingFadeScreen : MonoBehaviour
{
    private const float ALPHA = 0.6f;

    private const float FADE_SPEED = 3f;

    public Image backgroundFade;

    public Animator animator;

    private Color endFadeColor = new Color(0f, 0f, 0f, ALPHA);

    private Color startFadeColor = new Color(0f, 0f, 0f, 0f);

    public void FadeOut(bool forced = false)
    {
        StopAllCoroutines();
        StartCoroutine(IEFadeOut(forced));
    }

    public void FadeIn(bool forced = false)
    {
        StopAllCoroutines();
        animator.Play("FadeIn");
        StartCoroutine(IEFadeIn(forced));
    }

    private IEnumerator IEFadeOut(bool forced)
    {
        if (!forced)
        {
            backgroundFade.color = startFadeColor;
            // Lerp closes a fixed share of the gap each frame: at 60 fps the factor is 0.05, so
            // going from a 0.6 gap to within 0.1 takes about 35 frames, roughly 0.6 s.
            while (ALPHA - backgroundFade.color.a > 0.1f)
            {
                // The loop exits at 0.5 alpha, not exactly at ALPHA; the color is not snapped to
                // the target afterwards.
                backgroundFade.color = Color.Lerp(backgroundFade.color, endFadeColor, Time.deltaTime * FADE_SPEED);
                yield return null;
            }
        }
        else
        {
            backgroundFade.color = endFadeColor;
        }
    }

    private IEnumerator IEFadeIn(bool forced)
    {
        if (!forced)
        {
            backgroundFade.color = endFadeColor;
            // As with fading out, this stops when alpha reaches 0.1, leaving a faint tint rather
            // than full transparency.
            while (backgroundFade.color.a > 0.1f)
            {
                backgroundFade.color = Color.Lerp(backgroundFade.color, startFadeColor, Time.deltaTime * FADE_SPEED);
                yield return null;
            }
        }
        else
        {
            backgroundFade.color = startFadeColor;
        }
    }
}
