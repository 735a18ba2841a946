using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Keeps the timer bombs on the board and tells the generators when the level's next bomb is due:
/// each entry of the level's list comes after its delay in moves.
/// </summary>
public class TimerBombsManager
{
    /// <summary>
    /// Ticks given to every bomb when the player buys more time.
    /// </summary>
    private const int TICKS_TO_ADD = 5;

    private readonly TimerBombsInfo timerBombsInfo;
    private int generatedCount;
    private int movesSinceLastGenerated;
    private int lastMovesLeft;

    public TimerBombsManager(TimerBombsInfo timerBombsInfo)
    {
        this.timerBombsInfo = timerBombsInfo;
        TimerBombs = new List<Item>();
        lastMovesLeft = SingleScript<Board>.I.MovesLeft;
    }

    public List<Item> TimerBombs { get; private set; }

    public void IncreaseTicksForTimerBombs()
    {
        foreach (var timerBomb in TimerBombs.ToList())
        {
            timerBomb.IncreaseTicksForTimerBomb(TICKS_TO_ADD);
        }
    }

    /// <summary>
    /// Returns the next bomb to generate once enough moves were made since the last one, else null.
    /// </summary>
    public TimerBombInfo ProvideTimerBombInfoForGenerating()
    {
        var movesLeft = SingleScript<Board>.I.MovesLeft;
        if (movesLeft < lastMovesLeft)
        {
            movesSinceLastGenerated += lastMovesLeft - movesLeft;
        }
        lastMovesLeft = movesLeft;

        if (timerBombsInfo == null || timerBombsInfo.Info == null || timerBombsInfo.Info.Count == 0)
        {
            return null;
        }

        var info = timerBombsInfo.GetInfoByIndex(generatedCount);
        if (movesSinceLastGenerated < info.CreateDelay)
        {
            return null;
        }

        generatedCount++;
        movesSinceLastGenerated = 0;
        return info;
    }

    public bool SomeTimerBombWillExplodeNow()
    {
        return TimerBombs.Any(x => (int)x.SpecialTypeParam <= 0);
    }
}
