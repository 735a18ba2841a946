using System;
using System.Collections.Generic;

/// <summary>
/// Invites friends of the social network into the game, through the network's own invite dialog
/// where it has one.
/// </summary>
public interface IFriendsInviter
{
    void CheckSupportsBuiltInInviteDialog();

    bool SupportsBuiltInInviteDialog();

    void ShowInviteFriendsDialog();

    void GetInvitableFriends(Action<string> action);

    void InviteFriends(List<string> ids);
}
