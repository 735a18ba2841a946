/*
 * Maps a score to 0 to 3 stars by comparing it against the current level's three star thresholds
 * in order; reaching a threshold earns that star.
 */
using UnityEngine;

public static class StarsCalculator
{
    public static int Calculate(int score)
    {
        if (score < Board.I.curGameInfoState.LevelOptionsInfo.FirstStarScore)
        {
            return 0;
        }
        if (score < Board.I.curGameInfoState.LevelOptionsInfo.SecondStarScore)
        {
            return 1;
        }
        if (score < Board.I.curGameInfoState.LevelOptionsInfo.ThirdStarScore)
        {
            return 2;
        }
        return 3;
    }
}
