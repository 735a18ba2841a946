/*
 * Base for booster popups. The optional BoosterWindowParam picks the booster type and whether the
 * window acts as a suggester. Initialisation shows only that booster's icon and fills the header,
 * description and hint from text set 0, or from set 1 in suggester mode. Escape and the exit
 * button both close the window in sequence with a click sound, and Purge plays the close sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BoosterWindow : BaseWindow
{
	[Serializable]
	protected class BoosterIconByBoosterType : SerializableDictionary<BoosterType, GameObject> { }

	[Serializable]
	protected class BoosterTextByBoosterType : SerializableDictionary<BoosterType, string> { }

	[Serializable]
	private class WindowTexts
	{
		public BoosterTextByBoosterType boosterDescriptionTextByBoosterType;

		public BoosterTextByBoosterType boosterHeaderTextByBoosterType;

		public BoosterTextByBoosterType boosterHintTextByBoosterType;

		public Localize DescriptionText;

		public Localize HintText;
	}

	public class BoosterWindowParam
	{
		public BoosterType TargetBoosterType;

		public bool IsSuggester;
	}

	[SerializeField]
	protected BoosterIconByBoosterType boosterIconByBoosterType;

	[SerializeField]
	private List<WindowTexts> windowLocalizationKeys;

	[SerializeField]
	protected Localize headerText;

	[SerializeField]
	protected Localize suggesterTitleText;

	protected BoosterWindowParam windowParam;

	/// <summary>
	/// Used when no param is given. A null param also keeps the type and windowParam from the
	/// previous opening.
	/// </summary>
	protected BoosterType targetBoosterType = BoosterType.LollipopBoost;

	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
		SoundController.PlaySound(AudioClipName.msg_wnd_open);
		int num = 0;
		if (param != null)
		{
			windowParam = (BoosterWindowParam)param;
			targetBoosterType = windowParam.TargetBoosterType;
			num = (windowParam.IsSuggester ? 1 : 0);
			if (windowParam.IsSuggester)
			{
				SaveManager.SetBoosterSuggesterOpened(PlayerProfile.CurrentLevel());
			}
		}
		// All icons are hidden first, so a type missing from the map leaves no icon shown, only
		// the logged error.
		foreach (GameObject value in boosterIconByBoosterType.Values)
		{
			value.SetActive(value: false);
		}
		if (boosterIconByBoosterType.ContainsKey(targetBoosterType))
		{
			boosterIconByBoosterType[targetBoosterType].SetActive(value: true);
		}
		else
		{
			Debug.LogError("unexpected buy boosters window get booster type : " + targetBoosterType);
		}
		InitTexts(num, targetBoosterType);
	}

	public override void Purge()
	{
		SoundController.PlaySound(AudioClipName.msg_wnd_close);
	}

	public override void OnPhysicsEscapeButtonClicked()
	{
		if (SSingleton<WindowController>.Instance != null)
		{
			OnExitClick();
		}
	}

	[UICallback]
	public virtual void OnExitClick()
	{
		SoundController.PlaySound(AudioClipName.btn_click);
		SSingleton<WindowController>.Instance.CloseWindowInSequence(null, null, GoldPanel.CloseTimeForWindows);
	}

	/// <summary>
	/// index must be a valid position in windowLocalizationKeys, so suggester mode needs at least
	/// two sets. Keys missing for the type leave that label's previous text.
	/// </summary>
	private void InitTexts(int index, BoosterType boosterType)
	{
		for (int i = 0; i < windowLocalizationKeys.Count; i++)
		{
			windowLocalizationKeys[i].HintText.gameObject.SetActive(i == index);
			windowLocalizationKeys[i].DescriptionText.gameObject.SetActive(i == index);
		}
		if (suggesterTitleText != null)
		{
			suggesterTitleText.gameObject.SetActive(index == 1);
		}
		WindowTexts windowTexts = windowLocalizationKeys[index];
		if (windowTexts.boosterDescriptionTextByBoosterType.ContainsKey(boosterType))
		{
			windowTexts.DescriptionText.ResetLocalizationText(windowTexts.boosterDescriptionTextByBoosterType[boosterType]);
		}
		if (windowTexts.boosterHeaderTextByBoosterType.ContainsKey(boosterType))
		{
			headerText.ResetLocalizationText(windowTexts.boosterHeaderTextByBoosterType[boosterType]);
		}
		if (windowTexts.boosterHintTextByBoosterType.ContainsKey(boosterType))
		{
			windowTexts.HintText.ResetLocalizationText(windowTexts.boosterHintTextByBoosterType[boosterType]);
		}
	}
}
