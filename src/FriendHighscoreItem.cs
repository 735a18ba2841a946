using UnityEngine;
using TMPro;

/// <summary>
/// One row of the level leaderboard: place, photo, name and score of a friend or of the player.
/// Rows of the horizontal board are narrow, so names are cut shorter there.
/// </summary>
public class FriendHighscoreItem : AvatarLoader
{
    [SerializeField]
    private TextMeshProUGUI _placeLabel;
    [SerializeField]
    private TextMeshProUGUI _nameLabel;
    [SerializeField]
    private TextMeshProUGUI _scoreLabel;
    [SerializeField]
    private GameObject _meBack;

    private const int HORIZONTAL_NAME_LENGTH = 10;
    private const int VERTICAL_NAME_LENGTH = 16;

    public void SetFriend(int place, string friendId, int score, bool isHorizontal)
    {
        Set(place, SingleScript<ProxyOrganism>.Instance.GetFriendByID(friendId), score, isHorizontal, false);
    }

    public void SetMe(int place, int score, bool isHorizontal)
    {
        Set(place, SingleScript<ProxyOrganism>.Instance.Me, score, isHorizontal, true);
    }

    private void Set(int place, FBUser user, int score, bool isHorizontal, bool isMe)
    {
        _placeLabel.text = place.ToString();
        _nameLabel.text = user.GetShortName(isHorizontal ? HORIZONTAL_NAME_LENGTH : VERTICAL_NAME_LENGTH);
        _scoreLabel.text = score.ToString();
        _meBack.SetActive(isMe);
        LoadUser(user);
    }
}
