/// <summary>
/// Settings panel entries, numbered by declared order from Exit as 0 to Support as 7.
/// </summary>
public enum SettingsPanelType
{
    Exit,
    FullScreen,
    GooglePlay,
    GooglePlayAchievements,
    Sound,
    Music,
    Privacy,
    Support
}
