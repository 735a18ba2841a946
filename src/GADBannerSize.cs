/// <summary>
/// Banner sizes numbered from 1, BANNER to MEDIUM_RECTANGLE at 5; 0 matches none of them.
/// </summary>
public enum GADBannerSize {
    BANNER = 1,
    SMART_BANNER,
    FULL_BANNER,
    LEADERBOARD,
    MEDIUM_RECTANGLE
}
