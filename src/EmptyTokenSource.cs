/*
 * Reports no social network and always succeeds at once with an empty ticket, never calling
 * failed.
 */
using System;

public class EmptyTokenSource : ITokenSource
{
    public SocialNetwork GetSocialNetwork()
    {
        return SocialNetwork.None;
    }

    public void FetchTicket(Action<string> success, Action<string> failed)
    {
        success(string.Empty);
    }
}
