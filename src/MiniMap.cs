/*
 * Draws the adventure mini-map. SetUp marks each child MiniMapWorld as opened or closed and gives
 * it a star total, places friend avatars and the player's avatar along a winding rope, and scrolls
 * the content to the player's world. Each avatar is a clone of the `player` template, and
 * fClonePlayerItem sets its height from a world index plus the fraction of that world's levels. A
 * cosine offset then moves it sideways. The player's icon is cloned once and kept in playerIcon;
 * later placements only shift it, together with the Avatar and AvaFrame parts that
 * SortPlayerAvatar moves out of it. SetUsersOnMap must run before SortPlayerAvatar, which reads
 * playerIcon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MiniMap : MonoBehaviour
{
    /// <summary>
    /// Smallest rope height, in rope-local units; SetPlayerOnMap never makes the rope shorter than
    /// this.
    /// </summary>
    public const float START_OFFSET = 180;
    /// <summary>
    /// Used by OffsetX: avatars sway ROPE_REAL_WIDTH to either side of ROPE_CENTER_OFFSET, with one
    /// full cosine period for every ROPE_REAL_HEIGHT units of height, scaled by
    /// RopeParentScaleMultiplier.
    /// </summary>
    private const float ROPE_REAL_WIDTH = 20;
    private const float ROPE_CENTER_OFFSET = -26.1f;
    private const float ROPE_REAL_HEIGHT = 722;
    /// <summary>
    /// Scroll distance per world in CenterOnPlayer, multiplied by the first child's y scale.
    /// </summary>
    private const float WORLD_HEIGHT = 170;
    private const float CENTERING_OFFSET = 15f;
    /// <summary>
    /// Rope height given to one world by fClonePlayerItem; a marker in world 0 uses half of it.
    /// </summary>
    private readonly float FILL_STEP = 357f;

    [SerializeField] private RectTransform rope;
    [SerializeField] private RectTransform player;
    /// <summary>
    /// The player's own avatar clone, created by the first SetPlayerOnMap call and reused after
    /// that.
    /// </summary>
    private GameObject playerIcon;
    private RectTransform mRectTransform;
    private bool playerAvatarWasSorted;
    /// <summary>
    /// Avatar and AvaFrame transforms that SortPlayerItem detaches from playerIcon; SetPlayerOnMap
    /// moves them by the same delta as the icon so they stay lined up with it.
    /// </summary>
    private readonly List<Transform> sortedPlayerItems = new List<Transform>();

    #region Properties

    public RectTransform RectTransform
    {
        get
        {
            if (mRectTransform == null)
            {
                mRectTransform = transform as RectTransform;
            }
            return mRectTransform;
        }
    }

    #endregion

    private MiniMapWorld[] mWorlds;
    private MiniMapWindow mWindow;
    /// <summary>
    /// Friend avatar clones owned by this map; SetUp destroys them before rebuilding, so repeated
    /// calls don't pile up duplicates.
    /// </summary>
    private List<MiniMapPlayer> friends = new List<MiniMapPlayer>();

    public void SetUp(MiniMapWindow window)
    {
        if (friends.Count != 0)
        {
            for (int i = 0; i < friends.Count; ++i)
            {
                Destroy(friends[i].gameObject);
            }
        }
        friends.Clear();

        // The loop below pairs mWorlds[i] with config world i, so the child names must sort in
        // world order.
        mWorlds = GetComponentsInChildren<MiniMapWorld>().OrderBy(itm => itm.gameObject.name).ToArray();
        mWindow = window;

        int lastWorldWithAllLevelCompleted = 0;

        int OpenedMapCount = AdventureSceneConfig.Instance.GetWorldsAmount();

        // Counts the leading fully completed worlds. The value becomes i while worlds 0..i-1 are
        // all full, stops at the first unfinished world, and is capped at OpenedMapCount - 1.
        // Example: worlds 0 and 1 full, world 2 not, five worlds → 2.
        for (int i = 1; i < OpenedMapCount; ++i)
        {
            if (PlayerProfile.IsWorldFull(i - 1))
            {
                lastWorldWithAllLevelCompleted = i;
            }
            else
            {
                break;
            }
        }

        // Global level index across all worlds; it assumes levels are numbered one after another,
        // world by world, in the same order as mWorlds.
        int iLevelItr = 0;
        for (int world = 0; world < mWorlds.Length; world++)
        {
            int stars = 0;
            for (int level = 0; level < AdventureSceneConfig.Instance.GetWorldByWorldIndex(world).LevelsCount; level++)
            {
                stars += PlayerProfile.GetLevelStars(iLevelItr);
                ++iLevelItr;
            }
            // Together the two comparisons mean world == lastWorldWithAllLevelCompleted, the
            // frontier world.
            bool isLastWorldWithAllLevelComplete = world <= lastWorldWithAllLevelCompleted &&
                                                   world + 1 > lastWorldWithAllLevelCompleted;
            bool isBlockedWorldInProgress = isLastWorldWithAllLevelComplete &&
                                             BlockerController.Instance.BlockerStates[world] ==
                                             BlockerState.InProgress;
            // A world is open when it is at or before the frontier, except the frontier world
            // itself while its blocker is InProgress. Example: frontier 2 with its blocker
            // InProgress → worlds 0 and 1 open, world 2 closed.
            mWorlds[world].SetUp(world <= lastWorldWithAllLevelCompleted && !isBlockedWorldInProgress, stars, world);
        }

        SetUsersOnMap(ProxyOrganism.Instance.GetFriendInGameArray());

        // Must come after SetUsersOnMap, which creates playerIcon; the template is then hidden
        // because only its clones are displayed.
        SortPlayerAvatar();
        player.gameObject.SetActive(false);
    }

    /// <summary>
    /// Drops the current user and empty ids, turns each friend's LastLevel into an int, and
    /// rebuilds the map from a level-sorted sequence so the loop walks up the rope from the lowest
    /// level.
    /// </summary>
    public void SetUsersOnMap(FBUser[] users)
    {
        var userList = users.Where(user => user.Id != ProxyOrganism.Instance.Me.Id && !string.IsNullOrEmpty(user.Id))
                             .ToDictionary(friend => friend, friend => Convert.ToInt32(friend.LastLevel));

        userList = userList.OrderBy(x => x.Value).ToDictionary(pair => pair.Key, pair => pair.Value);
        // Maps a level to the avatar drawn there. A null value marks the player's own level, where
        // no friend avatar is made.
        var usersOnLevels = new Dictionary<int, MiniMapPlayer>();
        int prevLevel = 0;
        bool wasSetPosition = false;
        int playerLevel = PlayerProfile.GetCompletedLevelNum();
        // Only this clamped copy is used for placement and the multi check; the crossing test
        // below reads the raw value again.
        if (playerLevel < 0)
        {
            Debug.Log("Player level less than 0, set it to 0");
            playerLevel = 0;
        }
        MiniMapPlayer myAvatar = null;
        foreach (var friend in userList)
        {
            // Later friends on a level that already has an entry only flag that avatar as
            // multiple; on the player's level the stored null skips this.
            if (usersOnLevels.ContainsKey(friend.Value))
            {
                MiniMapPlayer avatar = usersOnLevels[friend.Value];
                if (avatar != null)
                {
                    avatar.SetMultiple(false, true);
                }
            }
            else
            {

                if (playerLevel != friend.Value)
                {
                    GameObject friendItemGameObject = fClonePlayerItem(friend.Value);
                    MiniMapPlayer avatarParams = friendItemGameObject.GetComponent<MiniMapPlayer>();
                    avatarParams.gameObject.SetActive(true);
                    avatarParams.SetUser(friend.Key, false, false);
                    friends.Add(avatarParams);
                    usersOnLevels.Add(friend.Value, avatarParams);
                }
                else
                {
                    usersOnLevels.Add(friend.Value, null);
                }

                // Places the player when the ascending levels reach or pass the completed-level
                // number. Example: completed 5, friends at levels 3 and 7 → placed while handling
                // 7. It fires again when prevLevel equals that number, which only re-places the
                // same icon.
                if (prevLevel <= PlayerProfile.GetCompletedLevelNum() && friend.Value >= PlayerProfile.GetCompletedLevelNum())
                {
                    myAvatar = SetPlayerOnMap(playerLevel);
                    wasSetPosition = true;
                }

                prevLevel = friend.Value;
            }
        }

        // No friend is at or above the player's level, so the player is placed after the loop.
        if (!wasSetPosition)
        {
            myAvatar = SetPlayerOnMap(playerLevel);
        }
        
        // myAvatar is always set by now, by the loop or by the fallback; the multi flag is raised
        // when a friend shares the player's level.
        myAvatar.SetMultiple(true, usersOnLevels.ContainsKey(playerLevel));
    }

    /// <summary>
    /// Y scale of the rope's grandparent. fClonePlayerItem multiplies heights by it, and
    /// SetPlayerOnMap divides by it to get rope units.
    /// </summary>
    private float RopeParentScaleMultiplier
    {
        get { return rope.transform.parent.parent.localScale.y; }
    }

    /// <summary>
    /// Reuses the first cloned icon and moves it, with its re-parented parts, to the given level.
    /// </summary>
    private MiniMapPlayer SetPlayerOnMap(int lastLevel)
    {
        if (playerIcon == null)
        {
            playerIcon = fClonePlayerItem(lastLevel);
        }
        else
        {
            // Later calls clone a temporary icon only to read the target position. The kept icon
            // and its detached parts then move by the difference, so the reparenting done by
            // SortPlayerAvatar is kept.
            GameObject placed = fClonePlayerItem(lastLevel);
            Vector3 delta = placed.transform.localPosition - playerIcon.transform.localPosition;
            Destroy(placed);
            playerIcon.transform.localPosition += delta;
            foreach (Transform item in sortedPlayerItems)
            {
                item.localPosition += delta;
            }
        }
        MiniMapPlayer avatarParams = playerIcon.GetComponent<MiniMapPlayer>();
        avatarParams.SetUser(ProxyOrganism.Instance.Me, true, false);

        // The rope grows up to the icon: its height is the icon's y in rope units, but at least
        // START_OFFSET. Example: y 600 at scale 2 → 300; y 200 at scale 2 → 180.
        rope.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Clamp(playerIcon.transform.localPosition.y / RopeParentScaleMultiplier, START_OFFSET, float.PositiveInfinity));

        CenterOnPlayer(PlayerProfile.GetOpenedWorldNum());

        return avatarParams;
    }

    /// <summary>
    /// Runs once per map; later SetUp calls skip it because playerIcon and its detached parts are
    /// reused.
    /// </summary>
    private void SortPlayerAvatar()
    {
        if (playerAvatarWasSorted)
        {
            return;
        }

        playerAvatarWasSorted = true;

        var rectPlayerAvatar = playerIcon.transform as RectTransform;
        SortPlayerItem(rectPlayerAvatar.FindChild("Avatar") as RectTransform, rectPlayerAvatar);
        SortPlayerItem(rectPlayerAvatar.FindChild("AvaFrame") as RectTransform, rectPlayerAvatar);
    }

    /// <summary>
    /// Moves a part of the player icon up to the icon's parent and keeps how it looks. Its scale
    /// and x offset are multiplied by the icon's x scale, it is placed at the icon's anchored
    /// position plus that offset, and its own y offset is dropped. Example: part scale 1, x 10,
    /// icon scale 0.8 → scale 0.8, offset 8. SetParent makes it the last child, so it draws over
    /// siblings created before it.
    /// </summary>
    private void SortPlayerItem(RectTransform item, RectTransform playerRoot)
    {
        float scaleX = item.localScale.x * playerRoot.localScale.x;
        float posOffsetX = item.anchoredPosition.x * playerRoot.localScale.x;

        item.SetParent(item.parent.parent);
        sortedPlayerItems.Add(item);

        item.localScale = Vector3.one * scaleX;
        item.anchoredPosition = playerRoot.anchoredPosition + new Vector2(posOffsetX, 0);
    }

    /// <summary>
    /// Scrolls so world lastWorld sits near the middle of the parent viewport. The result is
    /// clamped to [-(content height - viewport height), 0] so neither end of the content passes the
    /// viewport. Example: viewport 800, world 2, scale 1 → 400 - 340 - 85 + 15 = -10.
    /// </summary>
    private void CenterOnPlayer(int lastWorld)
    {
        var scroll = transform.parent.GetComponent<RectTransform>();
        float half = scroll.rect.height * 0.5f;
        var scale = transform.GetChild(0).localScale.y;
        float newPos = half - lastWorld * WORLD_HEIGHT * scale - 85f + CENTERING_OFFSET;
        float borded = Mathf.Clamp(newPos, -(RectTransform.rect.height - scroll.rect.height / 2f) + half, 0);
        RectTransform.anchoredPosition = new Vector3(transform.localPosition.x, borded, transform.localPosition.z);
    }

    public void OnWorldClicked(int world)
    {
        mWindow.OnWorldClicked(world);
    }

    /// <summary>
    /// Clones the template under the template's parent and places the clone at the level after
    /// lastLevel. A negative lastLevel means the last level.
    /// </summary>
    private GameObject fClonePlayerItem(int lastLevel)
    {
        int levelAmount = AdventureSceneConfig.Instance.GetLevelsAmount();
        if (lastLevel < 0)
        {
            lastLevel = levelAmount - 1;
        }

        // The marker goes one level past the completed one and is clamped to the level count.
        // Example: 4 completed → level 5.
        lastLevel = Mathf.Clamp(lastLevel + 1, 0, levelAmount);

        GameObject playerIcon = Instantiate(player.gameObject);

        Transform avatarTransform = playerIcon.transform;
        avatarTransform.SetParent(player.parent);
        avatarTransform.localScale = player.localScale;
        avatarTransform.localPosition = player.localPosition;

        int world = AdventureSceneConfig.Instance.GetWorldIndexOfLevel(lastLevel);
        int levelInWorld = lastLevel - GetLevelsInPastWorlds(world - 1);
        int currentWorld = world;

        // For the last world, the layout uses the previous world's index and level count, and 0.6
        // × FILL_STEP is added further down.
        if (currentWorld == AdventureSceneConfig.Instance.LastScene.LastWorldIndex)
        {
            world--;
        }

        const float firstWorldOffset = 80;
        const float firstWorldPercentage = 0.5f;
        const float endWorldPercentage = 0.6f;

        float worldHeight = FILL_STEP * (world == 0 ? firstWorldPercentage : 1);

        float offsetNewTitul = (world == 0 ? firstWorldOffset : 0);
        // y = title offset + (world + fraction of the world's levels) × worldHeight × scale.
        // Example at scale 1: world 1, level 5 of 20 → (1 + 0.25) × 357 = 446.25; world 0, level
        // 10 of 20 → 80 + 0.5 × 178.5 = 169.25.
        float y = offsetNewTitul + (world + levelInWorld / (float)AdventureSceneConfig.Instance.GetWorldByWorldIndex(world).LevelsCount) * worldHeight * RopeParentScaleMultiplier;

        if (currentWorld == AdventureSceneConfig.Instance.LastScene.LastWorldIndex)
        {
            y += FILL_STEP * endWorldPercentage * RopeParentScaleMultiplier;
        }


        avatarTransform.localPosition = new Vector3(avatarTransform.localPosition.x + OffsetX(y), y, avatarTransform.localPosition.z);

        return playerIcon;
    }

    /// <summary>
    /// Sums the level counts of worlds 0 through worlds, inclusive; an argument of -1 gives 0,
    /// which the world-0 case relies on.
    /// </summary>
    private int GetLevelsInPastWorlds(int worlds)
    {
        int levelsCount = 0;
        for (int i = 0; i <= worlds; i++)
        {
            levelsCount += AdventureSceneConfig.Instance.GetWorldByWorldIndex(i).LevelsCount;
        }

        return levelsCount;
    }

    /// <summary>
    /// Sideways offset that keeps avatars on the winding rope. Example at scale 1: y 0 → -20 - 26.1
    /// = -46.1; y 361 → 20 - 26.1 = -6.1.
    /// </summary>
    private float OffsetX(float y)
    {
        return -Mathf.Cos(Mathf.PI * y / (ROPE_REAL_HEIGHT * 0.5f * RopeParentScaleMultiplier)) * ROPE_REAL_WIDTH + ROPE_CENTER_OFFSET;
    }

    #region Debug Methods

    /// <summary>
    /// Feeds a fixed friend list with levels spread along the rope into SetUsersOnMap.
    /// </summary>
    private void SetUsersDebug()
    {
        SetUsersOnMap(new[]
        {
            new FBUser {LastLevel = 0, Id = "1"},
            new FBUser {LastLevel = 5, Id = "2"},
            new FBUser {LastLevel = 7, Id = "3"},

            new FBUser {LastLevel = 9, Id = "4"},
            new FBUser {LastLevel = 17, Id = "4"},
            new FBUser {LastLevel = 22, Id = "4"},
            new FBUser {LastLevel = 31, Id = "4"},
            new FBUser {LastLevel = 40, Id = "4"},

            new FBUser {LastLevel = 53, Id = "5"},

            new FBUser {LastLevel = 85, Id = "6"},
            new FBUser {LastLevel = 93, Id = "6"},
            new FBUser {LastLevel = 102, Id = "6"},

            new FBUser {LastLevel = 110, Id = "7"},
            new FBUser {LastLevel = 119, Id = "7"},
            new FBUser {LastLevel = 126, Id = "7"},
            new FBUser {LastLevel = 134, Id = "7"},
            new FBUser {LastLevel = 142, Id = "7"},
            new FBUser {LastLevel = 150, Id = "7"},
            new FBUser {LastLevel = 196, Id = "7"},
            new FBUser {LastLevel = 220, Id = "7"},
        });
    }
    #endregion
}
