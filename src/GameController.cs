/// <summary>
/// Holds the running score in a singleton and pushes every reset or addition to the game GUI's
/// score display.
/// </summary>
public class GameController : SingleScript<GameController>
{
    public int ScoreValue { get; private set; }

    public void Awake()
    {
        InitInstance(false);
    }

    public void ResetScore()
    {
        ScoreValue = 0;

        SceneGuiGame.Instance.SetScore(ScoreValue);
    }

    public void AddScore(int score)
    {
        ScoreValue += score;

        SceneGuiGame.Instance.SetScore(ScoreValue);
    }
}
