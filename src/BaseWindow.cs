/*
 * Abstract base for popup windows driven by the WindowController singleton. Enabling a window
 * shrinks its entry animators to zero scale, switches them on one by one, and hooks the hardware
 * escape event to the subclass handler; disabling or closing unhooks it. Close blocks input and
 * may let the closing animator play for CLOSING_TIME. It then calls the subclass Purge, hides and
 * zero-scales the window and runs the caller's callbacks. Subclasses supply InitializeView, Purge
 * and escape handling, and can send real-money orders through MakeOrder.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class BaseWindow : Script
{
	public const float BUTTON_ACTION_DELAY = 0.1f;
	/// <summary>
	/// Wait between enabling animatorClosing and running the close steps, so the closing animation
	/// has time to play.
	/// </summary>
	public const float CLOSING_TIME = 0.43f;
	protected const int LIST_ITEMS_COUNT_IN_ONE_FRAME = 3;

	private const float ELEMENTS_ACTION_DELAY = 0.1f;

	[SerializeField]
	protected Animator[] animators;

	[SerializeField]
	protected Animator animatorClosing;

	protected bool isPreWarmed;

	public WindowController.BGType mainBgType;

	public Vector2 mainBgPos;

	public Transform mainBgParent;

	public int mainBGSiblingIndex;

	[SerializeField] private Vector2 horizResolution = new Vector2(365, 700);
	[SerializeField] private Vector2 vertResolution = new Vector2(580, 300);

	public PopupType ShowedAs { get; set; }

	protected static WindowController instance => SSingleton<WindowController>.Instance;

	public Vector2 VertResolution => vertResolution;

	public Vector2 HorizResolution => horizResolution;

	public bool IsPreWarmed => isPreWarmed;

	public virtual void PreInitialize(object param)
	{
	}

	public virtual void WarmUp()
	{
		isPreWarmed = true;
	}

	public virtual void OnEnable()
	{
		// Kept off so the closing animation only plays once Close switches it on.
		if (animatorClosing != null)
		{
			animatorClosing.enabled = false;
		}
		StartCoroutine(StartAnim(animators));
		if (SingleScript<InputController>.Instance != null)
			SingleScript<InputController>.Instance.PhysicsEscapeButtonClicked += OnPhysicsEscapeButtonClicked;
	}

	public virtual void OnDisable()
	{
		if (SingleScript<InputController>.Instance != null)
			SingleScript<InputController>.Instance.PhysicsEscapeButtonClicked -= OnPhysicsEscapeButtonClicked;
	}

	public abstract void InitializeView(WindowTransitionInfo transitionInfo, object param);

	public abstract void Purge();

	public abstract void OnPhysicsEscapeButtonClicked();

	public void Close(Action[] callbacks)
	{
		// Unhooked before the closing delay so escape presses during that delay are not handled
		// again.
		if (SingleScript<InputController>.Instance != null)
			SingleScript<InputController>.Instance.PhysicsEscapeButtonClicked -= OnPhysicsEscapeButtonClicked;

		ExecuteUntilIsActive(() =>
		{
			// set input disabled when window is closing
			EventSystemController.SetInputEnabled(false);
		}, gameObject);

		Action closeAction = () =>
		{
			// Purge runs while the object is still active; a null callbacks array or null entries
			// are skipped.
			Purge();
			gameObject.SetActive(false);
			gameObject.transform.localScale = Vector3.zero;
			if (callbacks != null)
				for (int i = 0; i < callbacks.Length; ++i)
					if (callbacks[i] != null)
						callbacks[i]();
		};

		// With a closing animator the close steps run 0.43 s later; without one they run at once,
		// inside this call.
		if (animatorClosing != null)
		{
			animatorClosing.enabled = true;
			DeferredRun.Run(CLOSING_TIME, closeAction);
			return;
		}
		closeAction();
	}

	/// <summary>
	/// Input stays disabled for the whole wait and is re-enabled only after the callback returns.
	/// </summary>
	protected override void RunDeferred(float wait, Action callback)
	{
		EventSystemController.SetInputEnabled(false);
		DeferredRun.Run(wait, () =>
		{
			callback();
			EventSystemController.SetInputEnabled(true);
		});
	}

	/// <summary>
	/// Hides every animated element first, then enables one animator per 0.1 s step. With three
	/// animators they start at 0, 0.1 and 0.2 s, and a null entry still uses up its step.
	/// </summary>
	protected IEnumerator StartAnim(Animator[] animators)
	{
		for (int i = 0; i < animators.Length; i++)
		{
			Animator anim = animators[i];
			if (anim != null)
			{
				anim.enabled = false;
				anim.transform.localScale = Vector3.zero;
			}
		}

		for (int i = 0; i < animators.Length; i++)
		{
			Animator anim = animators[i];
			if (anim != null)
			{
				anim.enabled = true;
			}
			else
			{
				Debug.Log("Animator of " + name + " is null ");
			}

			yield return new WaitForSeconds(ELEMENTS_ACTION_DELAY);
		}
	}

	protected void MakeOrder(int num, bool byAdvice = false, IPaymentModel additionalReward = null)
	{
		if (!PlatformSpecificFactory.IsPaymentSystemAvailable())
		{
			return;
		}

		// The request syncs with the backend and keeps local data. Login or sync failure calls
		// failed and success calls success; any other result is only logged, so neither is called.
		var buyLater = new BackendRequest((success, failed) =>
		{
			BackendInteractor.TrySyncWithBackend(result =>
			{
				switch (result)
				{
					case SyncWithBackendResult.CantLogin:
					case SyncWithBackendResult.SyncFailed:
						failed();
						break;
					case SyncWithBackendResult.SyncSuccess:
						success();
						break;
					default:
						Debug.LogError("Unexpected sync result : " + result);
						break;
				}
			}, new DataMerger(DataMergeType.TakeLocal, false));
		});

		// The sync request and the PaymentsMaker order are handed to the internet connection
		// window, which is opened in sequence with ShowedAs as the calling window.
		var paramToInternetWindow = new InternetConnectionWindowParam(buyLater,
			() => SSingleton<PaymentsMaker>.Instance.MakeOrder(num, byAdvice, additionalReward));

		SSingleton<WindowController>.I.OpenWindowInSequence(
			PopupType.InternetConnectionWindow, ShowedAs, paramToInternetWindow, BUTTON_ACTION_DELAY);
	}

	public void CenterOnBoardCenter()
	{
		if (transform == null || (transform as RectTransform) == null)
			return;

		if (!SingleScript<SceneGuiGame>.Exists)
			return;

		// The mean of the two anchors is passed to GetScreenBoardCenter, and its result becomes
		// the anchored position. For example, anchorMin (0,0) and anchorMax (1,1) give (0.5,0.5).
		Vector2 averagePivot = (((RectTransform) transform).anchorMax + ((RectTransform)transform).anchorMin) / 2;
		((RectTransform) transform).anchoredPosition = SingleScript<SceneGuiGame>.I.GetScreenBoardCenter(averagePivot);
	}

	protected void SetInputActive(bool value)
	{
		EventSystemController.SetInputEnabled(value);
	}
}
