/// <summary>
/// The parsed level for a 0-based level index: from ParsedLevelsKeeper's cache, else parsed from
/// the level texts, whose numbers are 1-based (index + 1), and then cached.
/// </summary>
public static class GameInfoStateProvider
{
    public static GameInfoState Provide(int levelIndex)
    {
        var state = ParsedLevelsKeeper.I.GetGameInfoState(levelIndex);
        if (state != null)
        {
            return state;
        }

        state = GameInfoStateParser.Parse(PlatformSpecificFactory.GetLevelModelProvider().Provide(levelIndex + 1));
        ParsedLevelsKeeper.I.SaveGameInfoState(levelIndex, state);
        return state;
    }
}
