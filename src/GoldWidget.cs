/*
 * Keeps the gold label in step with PlayerProfile.StuffUpd_Event and manages a badge with a timer
 * for the gold shop x2 offer. The Handle methods are public entry points. Show starts the badge
 * when the offer is active, and hide or timer expiry plays the badge's hide animation.
 * HandeX2TimerHideEnd finally deactivates the badge.
 */
using System;
using TMPro;
using UnityEngine;

public class GoldWidget : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI resourceLabel;

	[SerializeField]
	private TimerUI x2Timer;

	[SerializeField]
	private Animator x2Animator;

	private void Awake()
	{
		UpdateLabel();
		PlayerProfile.StuffUpd_Event += UpdateLabel;
	}

	private void OnDestroy()
	{
		PlayerProfile.StuffUpd_Event -= UpdateLabel;
	}

	private void UpdateLabel()
	{
		resourceLabel.text = PlayerProfile.Gold.ToString();
	}

	private void HideX2Timer()
	{
		// The hide animation is only requested while the badge is active.
		if (x2Timer.gameObject.activeSelf)
		{
			x2Animator.SetInteger("Do", 2);
		}
	}

	private void ShowX2Timer()
	{
		x2Timer.gameObject.SetActive(value: true);
		x2Animator.SetInteger("Do", 1);
	}

	public void HandleShowBegin()
	{
		if (SaveManager.GoldShopX2IsActive())
		{
			// If the offer is active but no start date is stored, nothing changes, and a visible
			// badge stays visible.
			if (SaveManager.GetGoldShopX2StartDate(out DateTime result))
			{
				// The badge appears 0.2 seconds later, but its timer starts now, with elapsed time
				// measured from the stored start date.
				DeferredRun.Run(0.2f, delegate
				{
					ShowX2Timer();
				});
				x2Timer.SetTimer(DynamicVariables.GoldShopX2Duration, (DateTime.UtcNow - result).TotalSeconds, null, delegate
				{
					HideX2Timer();
				});
			}
		}
		else if (x2Timer.gameObject.activeSelf)
		{
			x2Timer.gameObject.SetActive(value: false);
		}
	}

	public void HandleShowEnd()
	{
	}

	public void HandleHideBegin()
	{
		HideX2Timer();
	}

	public void HandleHideEnd()
	{
	}

	public void HandeX2TimerHideEnd()
	{
		x2Timer.gameObject.SetActive(value: false);
	}
}
