/*
 * Shows the player's energy. With unlimited energy it shows that icon and a countdown to the end
 * date, then switches to the limited layout when the countdown ends. Otherwise it shows either the
 * energy count or, at zero energy, a refill countdown. It redraws on every
 * PlayerProfile.StuffUpd_Event and unsubscribes in OnDestroy.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnergyWidget : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI resourceLabel;

	[SerializeField]
	private TimerUI timer;

	[SerializeField]
	private Image livesIcon;

	[SerializeField]
	private Sprite limitedLivesSprite;

	[SerializeField]
	private Sprite unlimitedLivesSprite;

	[SerializeField]
	private Animator buttonAnimator;

	private void Start()
	{
		InitWidget();
		PlayerProfile.StuffUpd_Event += InitWidget;
	}

	private void OnDestroy()
	{
		PlayerProfile.StuffUpd_Event -= InitWidget;
	}

	private void InitWidget()
	{
		if (PlayerProfile.UnlimitedEnergy)
		{
			InitUnlimitedLivesWidget();
		}
		else
		{
			InitLimitedLivesWidget();
		}
	}

	private void InitUnlimitedLivesWidget()
	{
		livesIcon.sprite = unlimitedLivesSprite;
		buttonAnimator.enabled = false;
		// Gives the remaining seconds of unlimited energy; this is negative if the end date has
		// already passed.
		double number = (SaveManager.GetUnlimitedLivesEndDate() - DateTime.UtcNow).TotalSeconds;
		timer.SetTimer(number, 0.0, "global_map.text_", InitLimitedLivesWidget);
	}

	private void InitLimitedLivesWidget()
	{
		livesIcon.sprite = limitedLivesSprite;
		buttonAnimator.enabled = true;
		SetTimer();
	}

	private void SetTimer()
	{
		// Without a timer nothing is updated, including the energy label.
		if (!(timer == null))
		{
			if (PlayerProfile.Energy == 0)
			{
				// At zero energy, passes HeartRespTime multiplied by 60 and GoneTime's seconds in
				// the two slots where the unlimited case passes the remaining time and 0.0.
				timer.SetTimer(SSingleton<DynamicVariables>.Instance.HeartRespTime * 60.0, SingleScript<ResourcesManager>.Instance.GoneTime.TotalSeconds, "global_map.text_", null);
			}
			else
			{
				timer.TurnOff();
				resourceLabel.text = PlayerProfile.Energy.ToString();
			}
		}
	}
}
