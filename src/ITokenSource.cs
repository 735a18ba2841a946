using System;

/// <summary>
/// Gets a backend ticket for the player's identity on this platform.
/// </summary>
public interface ITokenSource
{
    void FetchTicket(Action<string> success, Action<string> failed);

    SocialNetwork GetSocialNetwork();
}
