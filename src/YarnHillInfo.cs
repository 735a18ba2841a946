/*
 * The serializable description of one yarn hill event: its id, reward amounts, date bounds,
 * duration, level count, quest giver and per-country visuals. The sprites and the shown flag are
 * NonSerialized, so serialized data never fills them. visualInfo picks the visual whose country
 * code matches AuthProvider's user country code, ignoring case, and otherwise falls back to the
 * entry marked ALL. The window-opened and world-opened flags are read and written through
 * SaveManager under hillId.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class YarnHillInfo
{
    [Serializable]
    public class VisualInfo
    {
        public const string COUNTRY_CODE_UNIVERSAL = "ALL";

        public string countryCode;

        public string widgetKey;

        public string widgetBackToMainStoryKey;

        public string nameKey;

        public string descriptionKey;

        public string descriptionKey_Reward;

        public string imageUrl;

        public string imageFileName;

        public string iconUrl;

        public string iconFileName;

        public string backToMainStoryIconUrl;

        public string backToMainStoryIconFileName;
    }

    public string hillId;

    public int goldAmount;

    public int lollipopAmount;

    public int lollipopXAmount;

    public int universalBombAmount;

    public int colorBombAmount;

    public int unlimitedLivesSeconds;

    public int butterfliesAmount;

    public long minDate_UTCSeconds;

    public long maxDate_UTCSeconds;

    public int duration_hours;

    public string worldPrefab;

    public int levelsCount;

    public int questGiverType_int;

    /// <summary>
    /// Starts as an empty array, and with no entries visualInfo returns null.
    /// </summary>
    public VisualInfo[] possibleVisuals = new VisualInfo[0];

    [NonSerialized]
    public Sprite icon;

    [NonSerialized]
    public Sprite backToMainStoryIcon;

    [NonSerialized]
    public Sprite image;

    [NonSerialized]
    public bool shown;

    /// <summary>
    /// The stored int is cast directly to QuestGiverType.
    /// </summary>
    public QuestGiverType QuestGiverType { get { return (QuestGiverType)questGiverType_int; } }

    /// <summary>
    /// Level indexes are zero-based here: with levelsCount 10 this checks the state of level 9 in
    /// the yarn hill adventure.
    /// </summary>
    public bool IsLastLevelDone { get { return PlayerProfile.GetLevelState(levelsCount - 1, AdventureType.YarnHill) == LevelState.Done; } }

    public YarnHillInfo.VisualInfo visualInfo
    {
        get
        {
            // The first pass takes the first visual whose country code equals the user's, ignoring
            // case. A null entry, a null code, a missing AuthProvider or a null user code all
            // count as no match.
            var out_info = possibleVisuals.FirstOrDefault(a => {
                if (a == null)
                    return false;
                if (a.countryCode == null)
                    return false;
                if (!SingleScript<AuthProvider>.Exists)
                    return false;
                if (SingleScript<AuthProvider>.I.UserCountryCode == null)
                    return false;
                return a.countryCode.ToLower() == SingleScript<AuthProvider>.I.UserCountryCode.ToLower();
            });

            if (out_info == null)
            {
                // Falls back to the "ALL" entry; this pass skips null entries and null
                // country codes, and gives null when none fits.
                out_info = possibleVisuals.FirstOrDefault(a => {
                    return a != null && a.countryCode != null && a.countryCode.ToLower() == VisualInfo.COUNTRY_CODE_UNIVERSAL.ToLower();
                });
            }

            return out_info;
        }
    }

    /// <summary>
    /// Adds the seconds to default(DateTime), whose tick count is zero, so the result has
    /// 10,000,000 ticks per second: 60 gives 600,000,000 ticks.
    /// </summary>
    public DateTime MinDate { get { return new DateTime().Add(new TimeSpan(minDate_UTCSeconds * TimeSpan.TicksPerSecond)); } }

    public DateTime MaxDate { get { return new DateTime().Add(new TimeSpan(maxDate_UTCSeconds * TimeSpan.TicksPerSecond)); } }

    /// <summary>
    /// Neither flag is cached on this object. Each get and set goes to SaveManager keyed by hillId.
    /// </summary>
    public bool WindowWasOpened
    {
        get { return SaveManager.GetYarnHillWindowWasOpened(hillId); }
        set { SaveManager.SaveYarnHillWindowWasOpened(hillId, value); }
    }

    public bool WorldWasOpened
    {
        get { return SaveManager.GetYarnHillWorldWasOpened(hillId); }
        set { SaveManager.SaveYarnHillWorldWasOpened(hillId, value); }
    }
}
