/*
 * A ScriptableObject asset, loaded lazily from Resources, that maps quest difficulty, quest type,
 * completion condition type and booster type to localization keys, icons and reward descriptions
 * set in the inspector. Each getter logs an error and returns an empty string or null for an
 * unmapped key. Name and description lookups resolve their key through Localization.Value.
 */
using System;


using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "QuestsUIConfig", menuName = "Taldador/QuestsUIConfig", order = 0)]
public class QuestsUIConfig : ScriptableObject
{
    /// <summary>
    /// Resources-relative path, without a file extension, passed to Resources.Load.
    /// </summary>
    const string CONFIG_FILE_PATH = "QuestsUIConfig";

    private static QuestsUIConfig questsUIConfig;

    [Serializable]
    class QuestDifficultyDescription
    {
        public string NameLocalizeKey;
        public Sprite Icon;
    }

    /// <summary>
    /// A concrete subclass gives the serialized field a non-generic type.
    /// </summary>
    [Serializable]
    class QuestDifficultyDescriptionByDifficulty : SerializableDictionary<QuestDifficulty, QuestDifficultyDescription>
    {
        public QuestDifficultyDescriptionByDifficulty () { }
    }

    [Serializable]
    class QuestTypeDescription
    {
        public string NameLocalizeKey;
    }

    [Serializable]
    class QuestTypeDescriptionByQuestType : SerializableDictionary<QuestType, QuestTypeDescription>
    {
        public QuestTypeDescriptionByQuestType () { }
    }

    [Serializable]
    class QuestCompleteConditionDescription
    {
        public string DescriptionLocalizeKey;
        /// <summary>
        /// A RectTransform reference rather than a sprite; GetQuestCompleteConditionIcon returns it
        /// as stored.
        /// </summary>
        public RectTransform Icon;
    }

    [Serializable]
    class QuestCompleteConditionDescriptionByQuestCompleteConditionType : SerializableDictionary<QuestCompleteConditionType, QuestCompleteConditionDescription>
    {
        public QuestCompleteConditionDescriptionByQuestCompleteConditionType () { }
    }

    [Serializable]
    class QuestRewardElementItemDescriptionByBoosterType : SerializableDictionary<BoosterType, QuestRewardElementItemDescription>
    {
        public QuestRewardElementItemDescriptionByBoosterType () { }
    }

    /// <summary>
    /// A key missing from these inspector maps makes the matching getter log an error instead of
    /// throwing.
    /// </summary>
    [SerializeField]
    QuestDifficultyDescriptionByDifficulty questDifficultyDescriptionByDifficulty;
    [SerializeField]
    QuestTypeDescriptionByQuestType questTypeDescriptionByQuestType;
    [SerializeField]
    QuestCompleteConditionDescriptionByQuestCompleteConditionType questCompleteConditionDescriptionByQuestCompleteConditionType;
    [SerializeField]
    QuestRewardElementItemDescriptionByBoosterType questRewardElementItemDescriptionByBoosterType;
    [SerializeField]
    QuestRewardElementItemDescription goldQuestRewardElementItemDescription;

    public static QuestsUIConfig Instance
    {
        get
        {
            // Cached after the first successful load; while Resources.Load returns null, each
            // access tries to load again.
            return questsUIConfig ?? (questsUIConfig = Resources.Load<QuestsUIConfig>(CONFIG_FILE_PATH));
        }
    }

    public string GetQuestName (QuestType questType)
    {
        if (!questTypeDescriptionByQuestType.ContainsKey(questType))
        {
            Debug.LogError("Unexpected " + questType + " quest type");
            return string.Empty;
        }

        return Localization.Value(questTypeDescriptionByQuestType[questType].NameLocalizeKey, true);
    }

    public string GetQuestCompleteConditionDescription (QuestCompleteConditionType questCompleteConditionType)
    {
        if (!questCompleteConditionDescriptionByQuestCompleteConditionType.ContainsKey(questCompleteConditionType))
        {
            Debug.LogError("Unexpected " + questCompleteConditionType + " quest complete condition type");
            return string.Empty;
        }

        return Localization.Value(questCompleteConditionDescriptionByQuestCompleteConditionType[questCompleteConditionType].DescriptionLocalizeKey, true);
    }

    public RectTransform GetQuestCompleteConditionIcon (QuestCompleteConditionType questCompleteConditionType)
    {
        if (!questCompleteConditionDescriptionByQuestCompleteConditionType.ContainsKey(questCompleteConditionType))
        {
            Debug.LogError("Unexpected " + questCompleteConditionType + " quest complete condition type");
            return null;
        }

        return questCompleteConditionDescriptionByQuestCompleteConditionType[questCompleteConditionType].Icon;
    }

    /// <summary>
    /// Reads the Icon of the same per-difficulty entry whose key GetDifficultyName localizes.
    /// </summary>
    public Sprite GetDifficultyBackSprite (QuestDifficulty difficulty)
    {
        if (!questDifficultyDescriptionByDifficulty.ContainsKey(difficulty))
        {
            Debug.LogError("Unexpected " + difficulty + " difficulty type");
            return null;
        }
        
        return questDifficultyDescriptionByDifficulty[difficulty].Icon;
    }

    public string GetDifficultyName (QuestDifficulty difficulty)
    {
        if (!questDifficultyDescriptionByDifficulty.ContainsKey(difficulty))
        {
            Debug.LogError("Unexpected " + difficulty + " difficulty type");
            return string.Empty;
        }

        return Localization.Value(questDifficultyDescriptionByDifficulty[difficulty].NameLocalizeKey, true);
    }

    /// <summary>
    /// Returns the stored description object itself, or null with an error log when the booster
    /// type is unmapped.
    /// </summary>
    public QuestRewardElementItemDescription GetQuestRewardElementItemDescriptionByBoosterType (BoosterType boosterType)
    {
        if (!questRewardElementItemDescriptionByBoosterType.ContainsKey(boosterType))
        {
            Debug.LogError("Unexpected " + boosterType + " booster type");
            return null;
        }

        return questRewardElementItemDescriptionByBoosterType[boosterType];
    }

    /// <summary>
    /// Gold has a single description, so no lookup or missing-key check is needed.
    /// </summary>
    public QuestRewardElementItemDescription GetGoldQuestRewardElementItemDescription ()
    {
        return goldQuestRewardElementItemDescription;
    }
}
