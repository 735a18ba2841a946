/*
 * Friends inviter with no social network behind it. It reports no built-in dialog, only logs when
 * asked to show one, and ignores the other calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Platform
{
    public class EmptyFriendsInviter : IFriendsInviter
    {
        public void CheckSupportsBuiltInInviteDialog()
        {
            //ok
        }

        public bool SupportsBuiltInInviteDialog()
        {
            return false;
        }

        public void ShowInviteFriendsDialog()
        {
            Debug.Log("This function is not available outside of social network.");
        }

        /// <summary>
        /// The action is never invoked, so nothing comes back to the caller.
        /// </summary>
        public void GetInvitableFriends(Action<string> action)
        {
            //ok
        }

        public void InviteFriends(List<string> ids)
        {
            // ok
        }
    }
}
