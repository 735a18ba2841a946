/*
 * Runs a timed bonus-event button. On Awake it looks up the event's start and end dates and starts
 * a countdown. When the countdown ends, it plays the disappear animation and then resets and hides
 * itself. Activate shows the object and registers its Animator with the Hud. Reset collapses the
 * scale to zero and deactivates the object, so each activation starts from that state.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusEventWidget : Script
{
	public string EventType;

	[SerializeField]
	private TimerUI timerUI;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private Localize text;

	public bool AutoSort;

	private Animator animator;

	/// <summary>
	/// Fetches the Animator on first use and caches it for later calls.
	/// </summary>
	private Animator bonusAnimator
	{
		get
		{
			if (animator == null)
			{
				animator = GetComponent<Animator>();
			}
			return animator;
		}
	}

	private void Awake()
	{
		SetTimerProgressBar();
	}

	public void Activate()
	{
		base.gameObject.SetActive(value: true);
		SingleScript<Hud>.I.AddHud(bonusAnimator);
	}

	public void Reset()
	{
		// With AutoSort, y returns to 0, undoing any Offset calls, while x is kept.
		if (AutoSort)
		{
			(base.transform as RectTransform).anchoredPosition = new Vector2((base.transform as RectTransform).anchoredPosition.x, 0f);
		}
		base.transform.localScale = new Vector3(0f, 0f, 1f);
		base.gameObject.SetActive(value: false);
	}

	public void Offset(float offset)
	{
		(base.transform as RectTransform).anchoredPosition += new Vector2(0f, offset);
	}

	private void SetTimerProgressBar()
	{
		// If no duration exists for EventType, or timerUI is unassigned, no countdown starts and
		// DisableWidget is never scheduled.
		BonusEventDuration durationByEventType = NSSingleton<BonusEventsActivator>.Instance.GetDurationByEventType(EventType);
		if (timerUI != null && durationByEventType != null)
		{
			timerUI.SetTimer(durationByEventType.StartDate, durationByEventType.EndDate, "global_map.text_", DisableWidget);
		}
	}

	private void DisableWidget()
	{
		bonusAnimator.SetInteger("Do", 2);
		// Reset waits for the disappear_window clip length, so the animation finishes before the
		// object is deactivated.
		RunDeferred(bonusAnimator.GetAnimationClipLength("disappear_window"), Reset);
	}

	public void SetText(string key)
	{
		text.ResetLocalizationText(key);
	}

	public void SetIcon(Sprite sprite)
	{
		icon.sprite = sprite;
	}

	[UICallback]
	public void OnClick()
	{
		SingleScript<SceneGuiAdv>.I.OnBonusEventClick(EventType);
	}
}
