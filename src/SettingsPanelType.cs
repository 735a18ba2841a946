public enum SettingsPanelType
{
    Exit,
    FullScreen,
    GooglePlay,
    GooglePlayAchievements
}
