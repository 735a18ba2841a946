/*
 * Places avatars for the player and for in-game friends on the level items of the current map
 * scene. The player avatar is built first and handed to the friend pass. In that pass, friends
 * with the same target level share one avatar marked as multiple, and the player avatar is
 * reconciled with any friend avatar on the player's level item. Every level is clamped to the
 * configured total range, and a friend's target is one past their last level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AdvSceneAvatarsSetter : NSSingleton<AdvSceneAvatarsSetter> {

    public void CreateMapAvatars(bool byHandleNewLevel = false)
    {
        // The player avatar is created before the friends because CreateFriendsAvatars needs it.
        // It is null when the player's level lies outside this scene.
        CreateFriendsAvatars(ProxyOrganism.Instance.GetFriendInGameList(), CreatePlayerAvatar(byHandleNewLevel), byHandleNewLevel);
    }


    private BorderedAvatar CreatePlayerAvatar(bool byHandleNewLevel = false) {
        int userLevel = PlayerLevel();
        // When the player's level is not in this scene, no avatar is made and null is returned, so
        // the friend pass skips the reconciliation step.
        if (MapManager.CurrentMapScene.ContainsLevel(userLevel)) {
            int levelItemIndexToSit = LevelItemsProvider.I.GetLevelItemIndexByPlayerLevel(byHandleNewLevel);
            Vector3 posToSet = LevelItemsProvider.I.GetLevelItemGlobal(levelItemIndexToSit).GetAvatarGlobalPos();

            BorderedAvatar ba = AvatarConfigurator.Instance.Instantiate(posToSet);

            // True when at least one friend's target level equals the player's clamped level. It
            // is passed on so the player avatar can be configured for a shared spot.
            bool anyFriendOnSameLevel = ProxyOrganism.Instance.GetFriendInGameArray().Any(item => FriendTargetLevel(item.LastLevel) == userLevel);
            AvatarConfigurator.I.SetPlayerAvatarSettings(ba, anyFriendOnSameLevel);

            // The director keeps the player avatar object as shared state for other map code.
            AdvSceneAvatarsDirector.I.UserAvatar = ba.gameObject;

            return ba;
        }
        return null;
    }

    private void CreateFriendsAvatars(List<FBUser> friends, BorderedAvatar userAvatarItem, bool byHandleNewLevel) {
        // Maps each clamped target level to the single avatar placed there, so later friends on
        // that level only flag the existing avatar as multiple instead of stacking new ones.
        var targetLevelAvatars = new Dictionary<int, BorderedAvatar>();
        for (int i = 0; i < friends.Count; i++) {
            FBUser f = friends[i];
            int friendTargetLevel = FriendTargetLevel(f.LastLevel);

            if (!MapManager.CurrentMapScene.ContainsLevel(friendTargetLevel)) {
                continue;
            }

            if (targetLevelAvatars.ContainsKey(friendTargetLevel)) {
                targetLevelAvatars[friendTargetLevel].SetMultiple(false, true);
                continue;
            }

            // The clamped target level is used directly as the level item index for the friend
            // avatar's position.
            BorderedAvatar ba = AvatarConfigurator.Instance.Instantiate(LevelItemsProvider.I.GetLevelItemGlobal(friendTargetLevel).GetAvatarGlobalPos());
            ba.SetUser(f, false, false);
            targetLevelAvatars.Add(friendTargetLevel, ba);
        }

        int levelItemIndex = LevelItemsProvider.I.GetLevelItemIndexByPlayerLevel(false);

        // Reconciliation only happens when a player avatar exists and a friend avatar sits on the
        // player's current level item.
        if (userAvatarItem != null && targetLevelAvatars.ContainsKey(levelItemIndex)) {
            // During new-level handling, if only one friend is on that item, both avatars are kept
            // and each is flagged through SetMultiple before returning.
            if (byHandleNewLevel && !targetLevelAvatars[levelItemIndex].IsMultiple) {
                targetLevelAvatars[levelItemIndex].SetMultiple(false, true);
                userAvatarItem.SetMultiple(true, false);
                return;
            }
            
            userAvatarItem.SetMultiple(true, true);
            BlockerItem blockerItem = BlockerItemsProvider.I.GetFirstLockedBlocker();
            // The friend avatar is kept when the first locked blocker's level comes right after
            // the player's item. Otherwise it is destroyed, and the player avatar alone stands for
            // the shared spot.
            if (blockerItem != null && blockerItem.LockedLevel - 1 == levelItemIndex) {
                return;
            }
            GameObject.Destroy(targetLevelAvatars[levelItemIndex].gameObject);
        }

    }

    private int PlayerLevel() {
        int level = PlayerProfile.GetCompletedLevelNum();
        return ClampUserLevel(level);
    }

    /// <summary>
    /// Example: with 10 levels in total, LastLevel 4 gives target 5, and LastLevel 9 gives 10,
    /// which is clamped to 9.
    /// </summary>
    private int FriendTargetLevel(int level) {
        level++;
        return ClampUserLevel(level);
    }

    private int ClampUserLevel(int level)
    {
        // The valid range runs from 0 to the total level count across all scenes minus one.
        return Mathf.Clamp(level, 0, AdventureSceneConfig.Instance.GetLevelsAmount() - 1);
    }
}
