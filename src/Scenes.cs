/// <summary>
/// The game's scenes. Each name other than None is the scene's name; None (the default) means
/// no scene yet.
/// </summary>
public enum Scenes
{
    None,
    WelcomeScene,
    AdventureScene,
    HolidayScene,
    Game
}
