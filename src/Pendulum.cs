/*
 * Swings a map decoration about its z axis. Each frame, a spring-like update pulls it back upright
 * with damping, while camera move and stop events tilt it by an angle that shrinks with depth. A
 * click plays a depth-scaled sound and an animation. mIsEnabled pauses the swing during scripted
 * tilts and the click animation, and the collider is off whenever velocity is nonzero.
 */
using System.Collections;
using UnityEngine;

public class Pendulum : MonoBehaviour, ITouchable
{

    #region Constants

    /// <summary>
    /// Tilt scale: MoveTo divides it by three times the z position, so z = 250 gives 2 degrees.
    /// </summary>
    private const float DEVIATION = 1500.0f;

    /// <summary>
    /// At or below this speed the pendulum counts as at rest.
    /// </summary>
    private const float MIN_VELOCITY = 0.001f;

    /// <summary>
    /// Depth at which the click sound factor is exactly 1.
    /// </summary>
    private const float DEFAULT_Z = 250;

    #endregion Constants

    #region Enums

    [System.Serializable]
    public enum PendulumType
    {
        Pendel = 0,
        Fendel = 1
    };

    #endregion

    #region Variables

    [SerializeField]
    private PendulumType _type;
    public PendulumType Type { get { return _type; } }

    // Current velocity
    private float mCurVelocity = 0;

    private float mPrevVelocity;

    // Anim component
    [SerializeField]
    private Animator mAnimator;
    [SerializeField]
    private Collider2D _collider2D;

    private int mDir = 0;

    [SerializeField]
    private AudioClipName audioClipOnClick;
    private float mSoudFactor;

    private readonly Vector3 DEF_DIR = new Vector3(0, 1, 0);


    private bool mIsEnabled = true;

    private bool mIsStationary = true;

    #endregion Variables


    [ContextMenu("TEMP")]
    public void TEMP()
    {
        var t = transform.GetChild(0).GetChild(0);
        t.transform.parent = transform.parent;
        t.SetSiblingIndex(transform.GetSiblingIndex());
        t.gameObject.name = gameObject.name;
    }

    #region MonoBehaviour

    private void Awake()
    {
        mIsEnabled = true;

        if (CameraMover.Instance != null)
        {
            CameraMover.Instance.MoveEvent += MoveHandler;
            CameraMover.Instance.StopEvent += StopHandler;
        }

        // The factor falls with depth and is then pulled 20% toward 1: z = 500 gives 0.5, then
        // 0.6.
        mSoudFactor = 1f / transform.position.z * DEFAULT_Z;
        mSoudFactor += (1 - mSoudFactor) * 0.2f;
    }

    private void Update()
    {
        if (mIsEnabled)
            fBehave();
    }

    private void OnDestroy()
    {
        if (CameraMover.Exists)
        {
            CameraMover.Instance.MoveEvent -= MoveHandler;
            CameraMover.Instance.StopEvent -= StopHandler;
        }
    }

    #endregion

    #region Logic

    /// <summary>
    /// The angle from upright, times the z of the cross product, is added to velocity each frame;
    /// because that z opposes the tilt, the pendulum swings back. Whenever speed drops against the
    /// last frame it is damped by 0.7, and at or below MIN_VELOCITY it snaps upright.
    /// </summary>
    private void fBehave()
    {

        // Calculate the new angle
        Vector3 cross = Vector3.Cross(transform.up, DEF_DIR).normalized;
        float angle = Quaternion.Angle(Quaternion.identity, transform.rotation);

        // Apply new value
        mCurVelocity += angle * cross.z * Time.deltaTime;
        float absCurV = Mathf.Abs(mCurVelocity);
        // Damping
        if (absCurV < Mathf.Abs(mPrevVelocity))
        {

            mCurVelocity *= 0.7f;

            if (Mathf.Abs(mCurVelocity) <= MIN_VELOCITY)
            {

                mCurVelocity = 0;
                transform.rotation = Quaternion.identity;
            }
        }
        // The collider is clickable only while the pendulum is at rest.
        if (mCurVelocity != 0f)
        {

            SetColliderEnabled(false);
            transform.eulerAngles += new Vector3(0, 0, mCurVelocity);

        }
        else
        {
            SetColliderEnabled(true);
        }

        mPrevVelocity = mCurVelocity;
    }

    private void SetColliderEnabled(bool isEnabled)
    {
        if (_collider2D != null)
            _collider2D.enabled = isEnabled;
    }

    #endregion Logic

    #region Events

    /// <summary>
    /// Reacts only to a new direction and only when nearly still; the swing update pauses while
    /// MoveTo tilts it.
    /// </summary>
    public void MoveHandler(int dir)
    {

        if (dir != mDir)
        {

            if (Mathf.Abs(mCurVelocity) <= MIN_VELOCITY)
            {

                mIsEnabled = false;
                StopAllCoroutines();
                StartCoroutine(MoveTo(dir));
                mIsStationary = false;
                mDir = dir;
            }
        }
    }

    /// <summary>
    /// When the camera stops after a move, tilts toward the opposite side and resets the stored
    /// direction.
    /// </summary>
    public void StopHandler()
    {
        if (!mIsStationary)
        {
            StopAllCoroutines();
            StartCoroutine(MoveTo(-mDir));
            mDir = 0;
            mIsStationary = true;
        }
    }

    public void OnTouchBegan()
    {
    }

    public void OnTouchEnded()
    {
    }

    /// <summary>
    /// Ignored while moving or when the touch was a drag. The swing stays off for 1.5 seconds while
    /// the animation plays.
    /// </summary>
    public void OnClick()
    {
        if (mIsStationary && !InputController.Instance.HasMoved)
        {
            var tempSoundFctr = mSoudFactor;
            SoundController.PlaySound(this, audioClipOnClick, false, tempSoundFctr);
            mIsEnabled = false;
            StopAllCoroutines();
            mAnimator.enabled = true;
            mAnimator.Play("Play");
            StartCoroutine(Wait(1.5f, () => { mIsEnabled = true; }));
        }
    }

    #endregion Events

    #region Coroutines

    private IEnumerator Wait(float time, System.Action endRun)
    {
        yield return new WaitForSeconds(time);
        endRun();
    }

    /// <summary>
    /// Reaches the target in about 0.1 seconds because t gains 10 per second, and Fendel tilts
    /// opposite to Pendel. The swing update resumes at the end and carries it back.
    /// </summary>
    private IEnumerator MoveTo(float dir)
    {
        float t = 0;
        float sift = 10;
        Quaternion from = transform.rotation;
        Quaternion to = Quaternion.Euler(0, 0, (DEVIATION / (transform.position.z * 3)) * (_type == PendulumType.Pendel ? dir : -dir));

        while (t <= 1)
        {
            transform.rotation = Quaternion.Lerp(from, to, t);
            t += sift * Time.deltaTime;
            yield return null;
        }

        mIsEnabled = true;
    }

    #endregion Coroutines

    #region Public methods

    /// <summary>
    /// Fetches the animator from the children and the object's own collider, disables the animator,
    /// and makes the collider a trigger.
    /// </summary>
    public void UpdateState()
    {
        mAnimator = gameObject.GetComponentInChildren<Animator>();
        _collider2D = gameObject.GetComponent<Collider2D>();
        if (mAnimator != null)
            mAnimator.enabled = false;
        if (_collider2D != null)
            _collider2D.isTrigger = true;
    }

    #endregion Public methods
}
