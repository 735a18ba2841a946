/*
 * Init fills every widget of a row from one quest and QuestsUIConfig and then shows the row, while
 * Hide forgets the quest and hides it, so the same row can be reused for another quest. The stored
 * quest is the only state the two button callbacks share. Claim and Skip each check it again at
 * press time and hand the work to QuestsManager. The shown code changes no widget after a claim or
 * skip, so Init must run again for the row to show new progress or buttons.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the quests window: the quest's name, difficulty, conditions with progress and
/// rewards. A done quest can be claimed; one not done can be skipped once a day.
/// </summary>
public class QuestItem : Script
{
    [Serializable]
    private class RewardView
    {
        public Image Icon;
        public TextMeshProUGUI Count;
    }

    [SerializeField]
    private Image back;
    [SerializeField]
    private Image difficultyIcon;
    [SerializeField]
    private TextMeshProUGUI questName;
    [SerializeField]
    private TextMeshProUGUI difficultyName;
    [SerializeField]
    private TextMeshProUGUI conditions;
    [SerializeField]
    private RewardView[] rewardViews;
    [SerializeField]
    private GameObject claimButton;
    [SerializeField]
    private GameObject skipButton;

    /// <summary>
    /// Null while the row is hidden, and Claim and Skip then do nothing but play the click sound.
    /// </summary>
    private Quest quest;

    public void Init(Quest quest)
    {
        this.quest = quest;
        QuestsUIConfig config = QuestsUIConfig.Instance;

        questName.text = config.GetQuestName(quest.QuestType);
        difficultyName.text = config.GetDifficultyName(quest.QuestDifficulty);
        difficultyIcon.sprite = config.GetDifficultyBackSprite(quest.QuestDifficulty);
        // One line per condition: its description and the progress, capped at the target.
        conditions.text = string.Join("\n", quest.CompleteConditions.Select(a =>
            config.GetQuestCompleteConditionDescription(a.QuestCompleteConditionType) + " "
            + Mathf.Min(a.CurrentValue, a.TargetValue) + "/" + a.TargetValue).ToArray());

        // Views past the quest's reward count get their icon hidden, and rewards beyond
        // rewardViews.Length are never shown; e.g. three views and two rewards fill views 0 and 1
        // and hide the icon of view 2.
        for (int i = 0; i < rewardViews.Length; i++)
        {
            bool hasReward = i < quest.QuestRewards.Count;
            rewardViews[i].Icon.gameObject.SetActive(hasReward);
            if (hasReward)
            {
                QuestReward reward = quest.QuestRewards[i];
                // Gold rewards share one description, and only rewards that are not gold are
                // looked up by their booster type.
                RewardElementItemDescription description = reward.IsGold
                    ? config.GetGoldQuestRewardElementItemDescription()
                    : config.GetQuestRewardElementItemDescriptionByBoosterType(reward.BoosterType);
                rewardViews[i].Icon.sprite = description.Icon;
                // Set on every Init, so a reused row never keeps the icon size left over from an
                // earlier quest.
                rewardViews[i].Icon.rectTransform.sizeDelta = description.ImageSize;
                rewardViews[i].Count.text = reward.Count.ToString();
            }
        }

        claimButton.SetActive(quest.IsCompleted);
        // Skip is offered only for an unfinished quest while QuestsManager allows skips; this is
        // read once here, so the button stays as it is if that availability changes later.
        skipButton.SetActive(!quest.IsCompleted && SSingleton<QuestsManager>.I.IsSkipAvailable);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        quest = null;
        gameObject.SetActive(false);
    }

    public void UpdateBackSprite(Sprite sprite)
    {
        back.sprite = sprite;
    }

    [UICallback]
    public void Claim()
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        // Checked again because the row may have been hidden, or the quest may have changed since
        // Init chose which buttons to show.
        if (quest != null && quest.IsCompleted)
        {
            SSingleton<QuestsManager>.I.ClaimQuestReward(quest);
        }
    }

    [UICallback]
    public void Skip()
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        // The same test Init used for the button, repeated in case skips stopped being available
        // after the row was drawn.
        if (quest != null && !quest.IsCompleted && SSingleton<QuestsManager>.I.IsSkipAvailable)
        {
            SSingleton<QuestsManager>.I.SkipQuest(quest);
        }
    }
}
