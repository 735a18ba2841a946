// Stand-in for Stan's Assets Android Native's GooglePlayConnection (Google Play Games sign-in): a local stand-in player
// signs in at once, with no network, and stays signed in until Disconnect.
using UnityEngine;

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    private const string LocalPlayerName = "Local Player";

    public static bool IsConnected { get; private set; }

    public void Connect()
    {
        if (IsConnected)
        {
            return;
        }
        IsConnected = true;
        Debug.Log("GooglePlayConnection: signed in as " + LocalPlayerName);
    }

    public void Disconnect()
    {
        IsConnected = false;
        Debug.Log("GooglePlayConnection: signed out");
    }
}
