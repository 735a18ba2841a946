/// <summary>
/// The game service (Google Play Games achievements). The player's switch is kept in the save, so a
/// later start signs in again; achievement progress goes to the service while connected.
/// </summary>
public class GameService : NSSingleton<GameService>
{
    public bool IsConnected
    {
        get { return GooglePlayConnection.IsConnected; }
    }

    public GameService()
    {
        if (SaveManager.GetGooglePlayLoggedIn())
            GooglePlayConnection.Instance.Connect();
    }

    public void SetService(bool value)
    {
        SaveManager.SetGooglePlayLoggedIn(value);
        if (value)
            GooglePlayConnection.Instance.Connect();
        else
            GooglePlayConnection.Instance.Disconnect();
    }

    public void IncreaseAchievementByType(AchievementType type, int amount)
    {
        if (!IsConnected)
            return;

        GooglePlayManager.Instance.IncrementAchievementById(type.ToString(), amount);
    }
}
