using System;
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using Assets.Scripts.FriendsSystem;

public enum AskerType
{
    Lives,
    Keys
}

/// <summary>
/// Each asker handles one AskerType, exposed through Type.
/// </summary>
public interface IAsker
    {
        AskerType Type { get; }

        void Ask(bool gameFriend, List<string> checkedFriends);
    }
