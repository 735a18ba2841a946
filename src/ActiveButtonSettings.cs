/*
 * Drives a UI Button or CustomToggle. It staggers the phase of an idle animation across instances,
 * switches interactability and sprite, and can handle press and release by polling the mouse. On
 * enable, a Button-type instance takes the next phase offset from a shared static counter, and
 * Update writes it together with WithIdle into the Animator. With UseReleasedLogic on, a press
 * counts only when the event system has this object selected. While such a press is held, an
 * attached ScrollRect is pinned at its saved position, and the release fires the released event
 * and the "Released" trigger. SetButtonState always records the requested state but applies it
 * only while unlocked, and unlocking re-applies the last recorded state.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Custom;

public class ActiveButtonSettings : MonoBehaviour {
    public enum ActiveButtonType {
        Button,
        Toggle
    }

    private const float TIME_SHIFT = 0.2f;
    [SerializeField]
    private ActiveButtonType _buttonType;
    [SerializeField]
    private Animator             _animator;
    [SerializeField]
    private Button               _button;
    [SerializeField]
    private CustomToggle _toggle;
    [SerializeField]
    private Image                _image;
    [SerializeField]
    private Sprite               _activeButtonSprite;
    [SerializeField]
    private Sprite               _disabledButtonSprite;
    [SerializeField]
    private ScrollRect _scrollRect;

    /// <summary>
    /// Static, so every instance shares and advances the same counter.
    /// </summary>
    public static float _lastUsedTime = 0;
    /// <summary>
    /// Each read advances the shared counter by 0.2 and returns the distance from it up to the next
    /// whole number. Starting from 0, successive reads give 0.8, 0.6, 0.4 and so on, which spreads
    /// instances over different idle phases.
    /// </summary>
    private static float OffsetTime {
        get {
            _lastUsedTime += TIME_SHIFT;
            return Mathf.Ceil(_lastUsedTime) - _lastUsedTime;
        }
    }

    /// <summary>
    /// True when either a Button or a CustomToggle is assigned.
    /// </summary>
    private bool HaveElement {
        get { return _button != null || _toggle != null; }
    }

    /// <summary>
    /// The getter is true if whichever element is assigned is interactable. The setter writes only
    /// to the Button when both are assigned, and any exception raised by the assignment is caught
    /// and ignored.
    /// </summary>
    private bool Intercatable {
        get {
            return (_button != null && _button.interactable) || (_toggle != null && _toggle.interactable);
        }
        set {
            if (_button != null) {
                try {
                    _button.interactable = value;
                } catch(Exception) {
                }
            } else if (_toggle != null) {
                try {
                    _toggle.interactable = value;
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// Set when a press began on this object. While it is true, Update pins the scroll rect and
    /// watches for the mouse release.
    /// </summary>
    private bool _isBetweenBeganAndEnd;
    private bool _needSet = true;
    /// <summary>
    /// Scroll position captured at the press and restored every frame until the release.
    /// </summary>
    private Vector2 _normalPos = Vector2.zero;
    public bool     WithIdle = true;

    /// <summary>
    /// Last requested interactable state, re-applied when the lock is lifted. It starts as true.
    /// </summary>
    private bool _lastButtonState = true;
    private bool _buttonStateIsLocked;
    /// <summary>
    /// While locked, SetButtonState only records the request. Setting this to false applies the
    /// recorded state, and setting it to true leaves the current state untouched.
    /// </summary>
    public bool ButtonStateIsLocked
    {
        get { return _buttonStateIsLocked; }
        set
        {
            _buttonStateIsLocked = value;
            if (!_buttonStateIsLocked)
            {
                SetButtonState(_lastButtonState);
            }
        }
    }

    /// <summary>
    /// Phase offset drawn once per enable and pushed to the Animator's "Offset" parameter.
    /// </summary>
    private float _thisOffsetTime;
    private int _id_Offset;
    private int _id_WithIdle;

    public bool UseReleasedLogic;
    public bool UseReleasedEvent;
    [SerializeField]
    private UnityEvent _releasedEvent;
    public bool ClickedOverMe;

    /// <summary>
    /// Parameter names are hashed once here. The Animator fallback lookup runs only for the Button
    /// type.
    /// </summary>
    private void Awake
        () {
            if (_buttonType == ActiveButtonType.Button) {
                _id_Offset = Animator.StringToHash("Offset");
                _id_WithIdle = Animator.StringToHash("WithIdle");
                if (_animator == null) {
                    _animator = GetComponent<Animator>();
                }
            }
        }

    private void OnEnable() {
        if (_buttonType == ActiveButtonType.Button) {
            // Every enable draws a fresh offset, so re-enabling a button moves it to a new phase.
            _thisOffsetTime = OffsetTime;
            _needSet = true;
        }
    }

    private void Update()
    {
        if (_buttonType == ActiveButtonType.Button)
        {
            // Returning here also skips the released-input handling further down, not only the
            // Animator sync.
            if (!_needSet)
            {
                return;
            }

            if (_animator != null)
            {
                // Parameters are rewritten only when WithIdle differs or the stored offset is off
                // by more than 1/15 (about 0.067). For example, a stored 0.8 against a wanted 0.6
                // differs by 0.2, so it is rewritten.
                if ((_animator.GetBool(_id_WithIdle) != WithIdle) ||
                    (Mathf.Abs(_animator.GetFloat(_id_Offset) - _thisOffsetTime) > 1f / 15f))
                {
                    _animator.SetBool(_id_WithIdle, WithIdle);
                    _animator.SetFloat(_id_Offset, _thisOffsetTime);
                }
            }
        }

        // With no Button or Toggle assigned, the press is handled whatever the interactability is.
        if (UseReleasedLogic && EventSystemController.IsActiveAndEnabled)
        {
            if (!HaveElement || Intercatable)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    TouchBegan();
                }
                // Down and up are checked separately, so a press and release in the same frame are
                // both handled.
                if (Input.GetMouseButtonUp(0))
                {
                    TouchEnded();
                }
            }
        }

        // Runs regardless of UseReleasedLogic and interactability, so a release is still seen if
        // the element was disabled during the press. A second TouchEnded in the same frame does
        // nothing, because ClickedOverMe is already false.
        if (_isBetweenBeganAndEnd)
        {
            if (_scrollRect != null)
            {
                // Restoring the saved position and stopping inertia every frame keeps the list
                // still while the button is held.
                _scrollRect.normalizedPosition = _normalPos;
                _scrollRect.StopMovement();
            }

            if (Input.GetMouseButtonUp(0))
            {
                TouchEnded();
            }
        }
    }

    private void TouchBegan()
    {
        if (EventSystemController.EventSystem != null)
        {
            // When there is no EventSystem, ClickedOverMe keeps whatever value it already had.
            ClickedOverMe = EventSystemController.EventSystem.currentSelectedGameObject == gameObject;
        }
        if (ClickedOverMe)
        {
            if (_scrollRect != null)
            {
                // The position is saved before movement is stopped, so the restore target is where
                // the list was at the press.
                _normalPos = _scrollRect.normalizedPosition;
                _scrollRect.StopMovement();
            }
            _isBetweenBeganAndEnd = true;
            return;
        }
    }

    private void TouchEnded()
    {
        // Release effects fire only if the press began on this object. ClickedOverMe is reset in
        // every case.
        if (ClickedOverMe)
        {
            if (UseReleasedEvent)
            {
                _releasedEvent.Invoke();
            }
            if (UseReleasedLogic && _animator != null)
            {
                _animator.SetTrigger("Released");
            }
            if (_scrollRect != null)
            {
                _isBetweenBeganAndEnd = false;
            }
            
        }
        ClickedOverMe = false;
    }

    public void EnableButton()
    {
        SetButtonState(true);
    }

    public void DisableButton()
    {
        SetButtonState(false);
    }

    public void SetButtonState(bool state)
    {
        // Recorded before the lock check, so unlocking applies the latest request rather than an
        // older one.
        _lastButtonState = state;
        if (ButtonStateIsLocked)
        {
            return;
        }
        Intercatable = state;
        if (_image != null)
        {
            _image.sprite = state ? _activeButtonSprite : _disabledButtonSprite;
        }
    }
}
