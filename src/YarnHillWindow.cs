/*
 * A popup for a yarn hill event that shows the quest giver art, the header, reward slots and a
 * description. It either sends the player into the yarn hill or pays out the hill's rewards.
 * InitializeView fills one slot for each reward kind with a positive amount and, while the hill is
 * not saved as passed, picks the claim or go texts by whether the last level is done.
 * OnOkButtonClick either routes to OnExitClick to claim or switches the adventure to the yarn hill
 * and reloads the scene. OnExitClick pays out at most once per hill, then returns a player who is
 * inside the yarn hill to the main story.
 */
using Holders;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class YarnHillWindow : BonusEventsWindow
{
    public const string DESC_NORMAL = "bonus_world_window.desc";
    public const string DESC_REWARD = "bonus_world_window.desc_reward";
    public const string BTN_CLAIM = "bonus_world_window.button_claim";
    public const string BTN_OPEN_HILL = "bonus_world_window.button_go";

    [SerializeField]
    private GameObject go_dragon_stuff;

    [SerializeField]
    private GameObject go_witch_stuff;

    [SerializeField]
    private GameObject closeButton;

    [SerializeField]
    private Localize okButton;

    [SerializeField]
    private Image img_hill;

    [SerializeField]
    private Localize text_header;

    [SerializeField]
    private Localize text_description;

    [SerializeField]
    private Sprite defaultBack;

    [SerializeField]
    private Sprite sprite_gold;

    /// <summary>
    /// SetSlot fills the first inactive slot, so there must be at least as many slots as reward
    /// kinds with a positive amount, up to seven. With too few, the lookup gives null and SetSlot
    /// throws.
    /// </summary>
    [SerializeField]
    private SlotInfo[] slots;

    [SerializeField]
    private Vector2 goldIcoSize;

    [SerializeField]
    private Vector2 lollipopIcoSize;

    [SerializeField]
    private Vector2 bombIcoSize;

    [SerializeField]
    private Sprite ico_unlimitedLives;

    [SerializeField]
    private Vector2 unlimitedLivesIcoSize;

    [SerializeField]
    private Vector2 butterflyIcoSize;

    /// <summary>
    /// Kept across InitializeView calls, so a later call with a param that is not a YarnHillInfo
    /// reuses it.
    /// </summary>
    YarnHillInfo info;

    [Serializable]
    class SlotInfo
    {
        public GameObject go;

        public Image icon;

        public TMPro.TextMeshProUGUI lbl_count;
    }

    /// <summary>
    /// Static and public, so every instance shares it. OnOkButtonClick reads it and OnExitClick
    /// resets it to false.
    /// </summary>
    public static bool openedByWidget = false;

    //=============================================================================================
    #region BaseWindow implementation

    public override void InitializeView(object param)
    {
        var t_info = param as YarnHillInfo;
        if (t_info != null) { info = t_info; }

        // With no info, nothing is drawn and the window closes itself on the next frame.
        if (info == null)
        {
            DeferredRun.RunNextFrame_s(() =>
            {
                SSingleton<WindowController>.I.CloseWindow();
            });
            return;
        }

        info.shown = true;

        // Every slot and both quest giver groups are reset first so a reused window shows only
        // this hill's content.
        slots.Do(a => a.go.SetActive(false));
        go_dragon_stuff.SetActive(false);
        go_witch_stuff.SetActive(false);

        // Any quest giver other than Witch gets the dragon art.
        if (info.QuestGiverType == QuestGiverType.Witch)
        {
            go_witch_stuff.SetActive(true);
        }
        else
        {
            go_dragon_stuff.SetActive(true);
        }

        if (info.image != null)
        {
            img_hill.sprite = info.image;
        }
        else
        {
            img_hill.sprite = defaultBack;
        }

        text_header.ResetLocalizationText(info.visualInfo.nameKey);

        if (info.goldAmount > 0)
        {
            SetSlot(info.goldAmount, sprite_gold, goldIcoSize, new Vector2(-3.1f, 3.1f));
        }

        if (info.lollipopAmount > 0)
        {
            SetSlot(info.lollipopAmount, GoldShopIconsContainer.I.GetBoosterSprite(BoosterType.LollipopBoost), lollipopIcoSize, Vector2.zero);
        }

        if (info.lollipopXAmount > 0)
        {
            SetSlot(info.lollipopXAmount, GoldShopIconsContainer.I.GetBoosterSprite(BoosterType.LollipopXBoost), lollipopIcoSize, Vector2.zero);
        }

        if (info.universalBombAmount > 0)
        {
            SetSlot(info.universalBombAmount, GoldShopIconsContainer.I.GetBoosterSprite(BoosterType.UnivBombBoost), bombIcoSize, Vector2.zero);
        }

        if (info.colorBombAmount > 0)
        {
            SetSlot(info.colorBombAmount, GoldShopIconsContainer.I.GetBoosterSprite(BoosterType.ColorBombBoost), bombIcoSize, Vector2.zero);
        }

        if (info.unlimitedLivesSeconds > 0)
        {
            // Falls back to a bare number when the localization key is missing.
            var format = "{0}";

            if (Localization.HasValue("yarn_hill.unlimited_lives_time"))
                format = Localization.Value("yarn_hill.unlimited_lives_time");

            // Integer division turns seconds into whole minutes: 5400 shows 90 and 59 shows 0.
            SetSlot(info.unlimitedLivesSeconds / 60, ico_unlimitedLives, unlimitedLivesIcoSize, Vector2.zero, format);
        }

        if (info.butterfliesAmount > 0)
        {
            SetSlot(info.butterfliesAmount, GoldShopIconsContainer.I.GetBoosterSprite(BoosterType.ButterflyBoost), butterflyIcoSize, Vector2.zero);
        }

        // Once the hill is saved as passed, neither branch runs, so the OK button and description
        // keep the text they already had.
        if (!SaveManager.GetYarnHillPassed(info.hillId))
        {
            // The last level is done but the reward is not yet claimed, so the window offers the
            // claim text and the reward description.
            if (info.IsLastLevelDone)
            {
                okButton.ResetLocalizationText(BTN_CLAIM);

                text_description.ResetLocalizationText(info.visualInfo.descriptionKey_Reward);
            }
            else
            {
                okButton.ResetLocalizationText(BTN_OPEN_HILL);

                var desc = Localization.Value(info.visualInfo.descriptionKey, false);
                // The description's {0} gets the yarn hill adventure's level count and {1} gets
                // the event duration in hours.
                desc = string.Format(desc, SOSingleton<AdventureSceneConfig>.I.GetAdventureByType(AdventureType.YarnHill).GetLevelsAmount(), info.duration_hours);

                // When Localization.IsAra is true, the text goes through ArabicFixer.Fix before it
                // is set directly on the text component.
                if (Localization.IsAra)
                    desc = ArabicSupportNew.ArabicFixer.Fix(desc);

                text_description.Text.text = desc;
            }
        }

        SoundController.PlaySound(AudioClipName.msg_wnd_open);

        // Saved under hillId through the info's WindowWasOpened setter.
        info.WindowWasOpened = true;
    }

    void SetSlot(int amount, Sprite sprite, Vector2 size, Vector2 localPos, string format = "{0}")
    {
        // Slots fill in array order, matching the order in which InitializeView checks the
        // rewards.
        var slot = slots.FirstOrDefault(a => !a.go.activeSelf);

        slot.go.SetActive(true);
        slot.icon.sprite = sprite;
        slot.icon.rectTransform.sizeDelta = size;
        slot.icon.rectTransform.anchoredPosition = localPos;

        // The amount goes into the format's {0}, so the unlimited lives text can wrap the minute
        // count.
        slot.lbl_count.text = string.Format(format, amount);
    }

    /// <summary>
    /// Grants each reward with a positive amount, then marks the hill passed, resets progress
    /// through YarnHillInfoHelper and has BonusEventsActivator update the yarn hill info. Callers
    /// check the passed flag first, and that check is what prevents a second payout.
    /// </summary>
    void ClaimReward()
    {
        if (info.goldAmount > 0)
        {
            PlayerProfile.IncreaseGold(info.goldAmount, false);
        }

        if (info.lollipopAmount > 0)
        {
            PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopBoost, info.lollipopAmount);
        }

        if (info.lollipopXAmount > 0)
        {
            PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopXBoost, info.lollipopXAmount);
        }

        if (info.universalBombAmount > 0)
        {
            PlayerProfile.ChangeBoostersAmount(BoosterType.UnivBombBoost, info.universalBombAmount);
        }

        if (info.colorBombAmount > 0)
        {
            PlayerProfile.ChangeBoostersAmount(BoosterType.ColorBombBoost, info.colorBombAmount);
        }

        if (info.unlimitedLivesSeconds > 0)
        {
            PlayerProfile.AddUnlimitedLivesSeconds(info.unlimitedLivesSeconds);
        }

        if (info.butterfliesAmount > 0)
        {
            PlayerProfile.ChangeBoostersAmount(BoosterType.ButterflyBoost, info.butterfliesAmount);
        }

        // Saving passed here turns the claim checks in OnExitClick and OnOkButtonClick false from
        // now on.
        SaveManager.SaveYarnHillPassed(info.hillId, true);
        YarnHillInfoHelper.ResetProgress();

        NSSingleton<BonusEventsActivator>.I.UpdateYarnHillInfo();
    }

    [UICallback]
    public void OnOkButtonClick()
    {
        SoundController.PlaySound(AudioClipName.btn_click_2);

        // An unclaimed finished hill is claimed through OnExitClick. Otherwise the button enters
        // the hill unless the player is already in it, and in that case it only plays the click
        // sound.
        if (info.IsLastLevelDone && !SaveManager.GetYarnHillPassed(info.hillId))
        {
            OnExitClick(false);
        }
        else if (PlayerProfile.CurrentAdventureType != AdventureType.YarnHill)
        {
            // Uses the hill id from YarnHillInfoHelper.GetInfo(), not this window's info.
            if(openedByWidget)
                SaveManager.SaveYarnHillWindowWasOpenedByWidget(YarnHillInfoHelper.GetInfo().hillId, true);

            // Input stays off for BUTTON_ACTION_DELAY, so no other click lands before the
            // adventure switches and the scene reloads.
            EventSystemController.SetInputEnabled(false);

            DeferredRun.Run(BUTTON_ACTION_DELAY, () =>
            {
                EventSystemController.SetInputEnabled(true);

                PlayerProfile.CurrentAdventureType = AdventureType.YarnHill;

                SceneLoader.ReloadScene(false, true);
            });
        }
    }

    public override void OnExitClick(bool withSound)
    {
        // Reset on every exit, whether or not a claim happens.
        openedByWidget = false;

        if(info.IsLastLevelDone && !SaveManager.GetYarnHillPassed(info.hillId))
        {
            ClaimReward();

            // After a claim from inside the yarn hill, the player goes back to the main story with
            // the same delayed reload.
            if (PlayerProfile.CurrentAdventureType == AdventureType.YarnHill)
            {
                EventSystemController.SetInputEnabled(false);

                DeferredRun.Run(BUTTON_ACTION_DELAY, () =>
                {
                    EventSystemController.SetInputEnabled(true);

                    PlayerProfile.CurrentAdventureType = AdventureType.MainStory;

                    SceneLoader.ReloadScene(false, true);
                });
            }
        }

        // The base exit runs at once, and any delayed reload follows later.
        base.OnExitClick(withSound);
    }

    public override void Purge()
    {
        base.Purge();

        // The close sound plays after the base purge.
        SoundController.PlaySound(AudioClipName.msg_wnd_close);
    }

    #endregion
}
