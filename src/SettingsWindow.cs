/*
 * Settings popup whose panels form a collapsing vertical list: on open each panel is initialized,
 * platform-dependent panels are shown or hidden, and panels below a hidden one slide up into slots
 * cached from their original positions. After every visibility change the scroll content is
 * resized to fit the active panels. panelPositions is filled only while null, so slot positions
 * come from the layout as first seen.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsWindow : BaseWindow
{
	/// <summary>
	/// Lower bounds for the content height; above them each active panel adds 96 units.
	/// </summary>
	private const float MOBILE_CONTENT_MIN_HEIGHT = 488f;
	private const float CANVAS_CONTENT_MIN_HEIGHT = 435f;

	[Space]
	[SerializeField]
	private RectTransform content;
	[SerializeField]
	private ScrollRect scrollRect;

	[Space]
	[SerializeField]
	private SettingsPanelPositions settingPanels;

	private Vector3[] panelPositions;

	[SerializeField]
	private TextMeshProUGUI _userIdLocalize;
	[SerializeField]
	private TextMeshProUGUI _buildVersionLocalize;
	[SerializeField]
	private TextMeshProUGUI _infoLocalize;

	[System.Serializable]
	public class SettingsPanelPoint
	{
		public ISettingPanel SettingsPanel;
		/// <summary>
		/// Panels whose PositionIndex exceeds a changed panel's are the ones SetPanelEnabled moves.
		/// </summary>
		public int PositionIndex;
		public bool IsActive;
	}

	[System.Serializable]
	public class SettingsPanelPositions : SerializableDictionary<SettingsPanelType, SettingsPanelPoint> { }

	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
		SoundController.PlaySound(AudioClipName.optn_wnd_open);

		InitWindowFooterSignature();
		InitPanels();

		UpdateContentHeight(true);
	}

	public override void Purge()
	{
		// Sound settings are saved when the window is purged.
		SoundController.SaveSoundSet();
		SoundController.PlaySound(AudioClipName.optn_wnd_close);
	}

	public override void OnPhysicsEscapeButtonClicked()
	{
		OnCloseClick(false);
	}

	public void OnGooglePlayLogin()
	{
		SetPanelEnabled(SettingsPanelType.GooglePlayAchievements, value: true);
	}

	public void OnGooglePlayLogout()
	{
		SetPanelEnabled(SettingsPanelType.GooglePlayAchievements, value: false);
	}

	public void OnAmazonLogin()
	{ }

	public void OnAmazonLogout()
	{ }

	public void OnCloseClick()
	{
		OnCloseClick(true);
	}

	public void OnCloseClick(bool withSound)
	{
		if(withSound)
			SoundController.PlaySound(AudioClipName.btn_click);

		if(SingleScript<SceneGuiGame>.Exists)
		{
			// Booster buttons in the game scene come back half a second after closing.
			DeferredRun.Run(0.5f, () => SingleScript<SceneGuiGame>.Instance.ShowBoostersButtons(true));
		}
		
		SSingleton<WindowController>.Instance.CloseWindow(null, BUTTON_ACTION_DELAY);
	}

	private void InitPanels()
	{
		if(panelPositions == null)
		{
			InitPanelPositions();
		}

		foreach (SettingsPanelPoint panelPoint in settingPanels.Values)
		{
			panelPoint.SettingsPanel.Init();
		}

		// Full screen is offered only off mobile, and Exit only on mobile or in the Game scene.
		SetPanelEnabled(SettingsPanelType.FullScreen, !AuthProvider.IsMobile, true);
		SetPanelEnabled(SettingsPanelType.Exit, AuthProvider.IsMobile || SceneLoader.CurScene == Scenes.Game, true);
		SetPanelEnabled(SettingsPanelType.GooglePlayAchievements, NSSingleton<GameService>.I.IsConnected, true);
		
		if(AuthProvider.IsMobile)
		{
			// Deferred a frame so the scroll reset to the top runs after InitializeView has
			// resized the content.
			DeferredRun.RunNextFrame_s(() => scrollRect.verticalNormalizedPosition = 1f);
			
			// iOS hides the Google Play panel, Amazon hides it along with achievements, and other
			// markets keep the states set above.
			switch(PlatformSpecificFactory.GetMarketPlatform())
			{
				case AuthProvider.MarketPlatformType.IOS:
					SetPanelEnabled(SettingsPanelType.GooglePlay, false, true);
					break;
					
				case AuthProvider.MarketPlatformType.AMAZON:
					SetPanelEnabled(SettingsPanelType.GooglePlay, false, true);
					SetPanelEnabled(SettingsPanelType.GooglePlayAchievements, false, true);
					break;
			}
		}
	}

	private void InitPanelPositions()
	{
		panelPositions = new Vector3[settingPanels.Keys.Count];
		for(int i = 0; i < settingPanels.Keys.Count; ++i)
		{
			panelPositions[i] = settingPanels.Values[i].SettingsPanel.GetComponent<RectTransform>().anchoredPosition;
		}
	}

	private void SetPanelEnabled(SettingsPanelType panel, bool value, bool immediate = false)
	{
		if(!settingPanels.ContainsKey(panel))
			return;
		
		settingPanels[panel].SettingsPanel.SetPanelActive(value);
		settingPanels[panel].IsActive = value;

		// counter is the number of inactive entries up to and including index i, so a moved panel
		// lands in slot i - counter. For three entries with PositionIndex 0, 1, 2 and entry 1
		// hidden, entry 2 reaches counter 1 and moves to slot 1.
		int counter = 0;

		for(int i = 0; i < settingPanels.Keys.Count; ++i)
		{
			counter += settingPanels.Values[i].IsActive
				? 0
				: 1;

			if(settingPanels.Values[i].PositionIndex > settingPanels[panel].PositionIndex)
			{
				settingPanels.Values[i].SettingsPanel.PushTo(panelPositions[i - counter], immediate);
			}
		}

		UpdateContentHeight(false);
	}

	private void InitWindowFooterSignature()
	{
		if(_userIdLocalize != null && _buildVersionLocalize != null)
		{
			_userIdLocalize.text = "id: " + PlayerProfile.PlayerPrefsUserId;
			_buildVersionLocalize.text = "build: " + CurrentVersion.ClientVersion;
		}
		else if(_infoLocalize != null)
		{
			_infoLocalize.text = "id:" + PlayerProfile.PlayerPrefsUserId + "   build:" + CurrentVersion.ClientVersion;
		}
	}

	private void UpdateContentHeight(bool afterInit)
	{
		int activePanelsCount = settingPanels.Values.Count(x => x.IsActive);
		Vector3 prevPos = content.anchoredPosition;
		float prevH = content.sizeDelta.y;
		// For example, 6 active panels on mobile give max(488, 576) = 576.
		float h = Mathf.Max(AuthProvider.IsMobile
				? MOBILE_CONTENT_MIN_HEIGHT
				: CANVAS_CONTENT_MIN_HEIGHT, (activePanelsCount * 96));
				
		content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, h);

		if(afterInit)
		{
			content.anchoredPosition = new Vector2(0, - h / 2 );
		}
		else
		{
			// Shifts by half the height change; shrinking from 576 to 488 raises y by 44.
			content.anchoredPosition = prevPos + new Vector3(0, prevH - h, 0) / 2;
		}
	}
}
