/// <summary>
/// Identity the player signs in with. FB, GP, IOS and AMAZON name the backend's login routes;
/// Facebook, GooglePlayGame, GameCenter and Amazon are what the token sources report.
/// </summary>
public enum SocialNetwork
{
    None,
    FB,
    VK,
    OK,
    GP,
    IOS,
    AMAZON,
    Facebook,
    GooglePlayGame,
    GameCenter,
    Amazon
}
