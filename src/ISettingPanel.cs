/*
 * The base for every settings row. Awake caches the RectTransform and calls the subclass Init.
 * OnClick plays a click sound and runs the subclass fOnClick 0.1 seconds later, and PushTo slides
 * the row to a new anchored position. Subclasses share an optional slider and an optionDisabled
 * overlay; an inactive overlay means enabled, unless a subclass overrides isEnabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI.Custom;

public abstract class ISettingPanel : Script
{
    public const float PANEL_HEIGHT = 96;
    private const float PUSH_SPEED = 2f;

    [SerializeField]
    protected GameObject optionDisabled;
    [SerializeField]
    private CustomSlider slider;

    private bool sliderAnimation;
    private RectTransform rectTransform;

    public abstract void SliderUpdate();
    public abstract void Init();
    protected abstract void fOnClick();
    protected abstract void SetEnable(bool value);

    protected virtual AudioClipName getButtonClickSound() { return AudioClipName.btn_click; }

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        Init();
    }

    public virtual void OnClick()
    {
        SoundController.PlaySound(getButtonClickSound());
        RunDeferred(0.1f, fOnClick);
    }

    public void PushTo(Vector3 toPos, bool immidiate)
    {
        // At 0.016 s per frame, speed 1000 pushes time to 16 on the first step, so the move
        // finishes at once; speed 2 takes about 31 frames.
        float speed = immidiate ? 1000 : PUSH_SPEED;
        StartCoroutine(cPushPanel(toPos, speed));
    }

    public void SetPanelActive(bool value)
    {
        gameObject.SetActive(value);
    }


////////PROTECTED REGION
    protected virtual bool isEnabled
    {
        get
        {
            return !optionDisabled.activeSelf;
        }
    }

    protected void fSetSliderValue(float value, bool sendCallback)
    {
        if (slider == null)
            return;
        slider.Set(value, sendCallback);
    }

    protected float sliderValue
    {
        get
        {
            if (slider == null)
                return isEnabled ? 1 : 0;
            return slider.value;
        }
    }

    protected IEnumerator cSliderAnimation(float from = 0f, float to = 0.1f)
    {
        // The flag makes any call that overlaps a running animation skip animating.
        if (!sliderAnimation)
        {
            sliderAnimation = true;
            float value = from;
            while (value < to)
            {
                value = Mathf.Clamp(value + Time.deltaTime * 0.7f, 0, 1);
                fSetSliderValue(value, false);
                yield return null;
            }
            sliderAnimation = false;
            fSetSliderValue(to, false);
        }
        yield return null;
    }

////////PRIVATE SPACE
    private IEnumerator cPushPanel(Vector3 toPos, float speed)
    {
        float time = 0;
        while (time < 1)
        {
            time += speed * Time.deltaTime;
            // Lerping from the current position with a growing factor eases out the motion, and
            // Lerp clamps the factor, so the final frame lands exactly on toPos.
            rectTransform.anchoredPosition = Vector3.Lerp(rectTransform.anchoredPosition, toPos, time);
            yield return null;
        }
    }
}
