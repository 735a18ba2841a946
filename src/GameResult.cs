/// <summary>
/// Outcome of a played level: won or lost, the score, the stars and the goal's state.
/// </summary>
public class GameResult
{
    public GameResult(bool isWin, int score, int stars, GoalInfo goalInfo)
    {
        IsWin = isWin;
        Score = score;
        Stars = stars;
        GoalInfo = goalInfo;
    }

    public bool IsWin { get; private set; }

    public int Score { get; private set; }

    public int Stars { get; private set; }

    public GoalInfo GoalInfo { get; private set; }
}
