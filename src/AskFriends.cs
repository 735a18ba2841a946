/*
 * An IAsker asks the checked friends for either lives or keys, per its Type.
 */
using System;
using System.Collections.Generic;

public enum AskerType
{
    Lives,
    Keys
}

public interface IAsker
    {
        AskerType Type { get; }

        void Ask(bool gameFriend, List<string> checkedFriends);
    }
