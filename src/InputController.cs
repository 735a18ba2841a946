/*
 * Turns Unity's single-touch input into began, moved, stationary and ended events, and raises
 * events for the hardware Escape and Menu keys. Update runs the touch pass only while input is
 * enabled and no window UI is active. fUpdateInput follows the touch phase each frame, building
 * each ScreenTouch from the previous frame's position and asking fVerify whether the touch has
 * moved yet. When considerEvenetTriggers is set, a touch that begins over an event-system object
 * is swallowed until it ends. Opening a window, or the mouse leaving the web canvas, force-ends an
 * active touch so that listeners still receive TouchEnded_Event.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputController : SingleScript<InputController> {
    /// <summary>
    /// Movement threshold as a fraction of screen height. On a 1080 px tall screen, a touch must
    /// travel more than 10.8 px from its start to count as moved.
    /// </summary>
    readonly float SensFactor = 0.01f;
    /// <summary>
    /// Milliseconds after the touch start. Past this, any Moved phase counts as movement, even with
    /// no distance travelled.
    /// </summary>
    readonly int TimeFactor = 300;

    DateTime _startTime;
    Vector2 _startTouch;
    /// <summary>
    /// Set at Began when the touch lands over a UI object. While it is true, Moved and Stationary
    /// phases are ignored. At Ended or Canceled it is cleared without raising TouchEnded_Event.
    /// </summary>
    bool _isUnderEventTrigger;

    [SerializeField]
    bool considerEvenetTriggers;

    [SerializeField]
    bool _isEnable;

    public event Action<ScreenTouch> TouchBegan_Event;

    public event Action<ScreenTouch> TouchMoved_Event;

    public event Action<ScreenTouch> TouchStationary_Event;

    public event Action<ScreenTouch> TouchEnded_Event;

    /// <summary>
    /// The empty default handlers let Update invoke these events without null checks.
    /// </summary>
    public event Action PhysicsEscapeButtonClicked = () => { };
    public event Action PhysicsMenuButtonClicked = () => { };

    /// <summary>
    /// Stays false until fVerify sees the time or distance threshold exceeded, and is reset at each
    /// accepted Began.
    /// </summary>
    bool _hasMoved;
    /// <summary>
    /// Position from the last processed frame. ToEmulTouch derives prevPosition and deltaPosition
    /// from it.
    /// </summary>
    Vector2 _prevTouchPos = new Vector2();
    Vector2 _currentTouchPos;
    public bool HasMoved {
        get { return _hasMoved; }
    }

    public bool IsEnabled {
        get { return _isEnable; }
    }

    public Vector2 CurrentTouchPos {
        get { return _currentTouchPos; }
    }

    /// <summary>
    /// True between an accepted Began and its end. The force-end paths act only while it is set.
    /// </summary>
    bool _hasTouched;

    void Awake() {
        Input.multiTouchEnabled = false;
        InitInstance();

        // Unsubscribed in OnDestroy. The handler force-ends a touch in progress whenever a window
        // opens.
        WindowController.Opened_Event += WinShowHandler;
    }

    void Start() {

    }

    protected override void OnDestroy() {
        base.OnDestroy();

        WindowController.Opened_Event -= WinShowHandler;
    }

    void Update() {
        if ( _isEnable && !WindowController.Instance.IsActiveUI ) {
            fUpdateInput();
        }

        // Hardware keys are checked even while window UI is active, but only when the event system
        // is enabled and WindowController exists with IsReady true. Escape wins if both keys go
        // down in the same frame.
        bool canHandleButtons = IsEnabled && EventSystemController.EventSystem.isActiveAndEnabled
                                && WindowController.Exists && WindowController.I.IsReady;
        if ( canHandleButtons ) {
            if ( Input.GetKeyDown( KeyCode.Escape ) ) {
                PhysicsEscapeButtonClicked();
            } else if ( Input.GetKeyDown( KeyCode.Menu ) ) {
                PhysicsMenuButtonClicked();
            }
        }
    }

    public void SetEnabled( bool value ) {
        _isEnable = value;
    }

    void fUpdateInput() {
        // Frames with zero or several touches are skipped entirely, so _prevTouchPos keeps the
        // last processed position.
        if ( Input.touchCount == 1 ) {
            ScreenTouch currTouch = ScreenInput.ToEmulTouch( Input.touches[0], _prevTouchPos );

            _currentTouchPos = currTouch.position;

            if ( currTouch.phase == TouchPhase.Began ) {
                if ( considerEvenetTriggers ) {
                    _isUnderEventTrigger = EventSystemController.EventSystem.IsPointerOverGameObject();
                    if ( _isUnderEventTrigger ) {
                        // Returning here also skips the _prevTouchPos update below, so the
                        // swallowed touch never becomes the previous position.
                        return;
                    }
                }

                _hasMoved = false;

                _startTime = DateTime.Now;
                _startTouch = currTouch.position;
                _hasTouched = true;
                if ( TouchBegan_Event != null ) {
                    TouchBegan_Event( currTouch );
                }
            } else if ( currTouch.phase == TouchPhase.Moved ) {
                if ( _isUnderEventTrigger ) {
                    return;
                }
                // Until the threshold is crossed, a Moved phase is reported as stationary. At 100
                // ms and 5 px on a 1080 px screen it is stationary; at 350 ms it counts as moved.
                // After that it stays moved until the next Began.
                fVerify( currTouch );

                if ( _hasMoved ) {
                    if ( TouchMoved_Event != null ) {
                        TouchMoved_Event( currTouch );
                    }
                } else {
                    if ( TouchStationary_Event != null ) {
                        TouchStationary_Event( currTouch );
                    }
                }
            } else if ( currTouch.phase == TouchPhase.Stationary ) {
                if ( _isUnderEventTrigger ) {
                    return;
                }

                if ( TouchStationary_Event != null ) {
                    TouchStationary_Event( currTouch );
                }
            } else if ( currTouch.phase == TouchPhase.Ended || currTouch.phase == TouchPhase.Canceled ) {
                if ( _isUnderEventTrigger ) {
                    _isUnderEventTrigger = false;
                    return;
                }
                _hasTouched = false;

                if ( TouchEnded_Event != null ) {
                    TouchEnded_Event( currTouch );
                }
            }


            // Every handled phase stores its position, so the next frame's delta is measured from
            // this frame.
            _prevTouchPos = currTouch.position;
        }
    }

    /// <summary>
    /// Raises the end event with the live touch only when exactly one touch is present. Otherwise
    /// it just clears _hasTouched, so listeners get no end event.
    /// </summary>
    void fForceEndTouch() {
        if ( Input.touchCount == 1 ) {
            ScreenTouch currTouch = ScreenInput.ToEmulTouch( Input.touches[0], _prevTouchPos );

            if ( TouchEnded_Event != null ) {
                TouchEnded_Event( currTouch );
            }
        }
        _hasTouched = false;
    }

    /// <summary>
    /// Raises TouchEnded_Event with a touch placed at the last recorded position, with equal
    /// position and prevPosition. It neither reads Input nor changes _hasTouched.
    /// </summary>
    void fForceEndTouch2() {
        if ( TouchEnded_Event != null ) {
            var currTouch = new ScreenTouch() {
                position = _currentTouchPos,
                prevPosition = _currentTouchPos
            };
            TouchEnded_Event( currTouch );
        }
    }

    void fVerify( ScreenTouch tyc ) {
        if ( !_hasMoved ) {
            // The check short-circuits on time first. Either 300 ms elapsed since Began, or a
            // distance from the start point above 1% of screen height, marks the touch as moved.
            _hasMoved = (DateTime.Now - _startTime).TotalMilliseconds > TimeFactor || Vector2.Distance( tyc.position, _startTouch ) > Screen.height * SensFactor;
        }
    }

    /// <summary>
    /// The window argument is ignored; only whether a touch is active matters.
    /// </summary>
    void WinShowHandler( System.Object obj ) {
        if ( _hasTouched ) {
            fForceEndTouch();
        }
    }

    // For web

    /// <summary>
    /// For Web build, releases touch state when mouse exits web canvas
    /// </summary>
    public void OnWebCanvasMouseOut() {
        if ( _hasTouched ) {
            fForceEndTouch();

            // Sets the emulated touch slot back to canceled with zero touches, so the next mouse
            // press starts fresh.
            InputEmulator.ResetTouch();
        }
    }
}
