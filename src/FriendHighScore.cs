/// <summary>
/// Pairs a friend's ID with that friend's high score.
/// </summary>
public struct FriendHighScore
{
    public string friendID;

    public int highscore;
}
