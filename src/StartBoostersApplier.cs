/*
 * Applies a list of start boosters and calls finished once every applier has reported back. A
 * shared counter counts down as each callback fires. Each success increments the matching
 * used-booster statistic and removes one booster of that type from the player profile.
 */
using System;
using System.Collections.Generic;

public class StartBoostersApplier
{
    public void Apply(List<BoosterType> startBoosters, Action finished)
    {
        int boostersToApplyCount = startBoosters.Count;
        // An empty list calls finished at once, because no callback would ever bring the counter
        // to zero.
        if (boostersToApplyCount == 0)
        {
            if (finished != null)
            {
                finished();
            }

            return;
        }

        Action<bool, BoosterType> startBoosterApplied = (r, t) =>
        {
            // Example: with two boosters where the first fails, the count goes from 2 to 1 with no
            // profile change. The second success brings it to 0 and calls finished.
            boostersToApplyCount--;

            if (r)
            {
                switch (t)
                {
                    case BoosterType.UnivBombBoost:
                        SingleScript<Board>.I.levelProgressInfo.UsedBoosterUnivBomb++;
                        break;
                    case BoosterType.ColorBombBoost:
                        SingleScript<Board>.I.levelProgressInfo.UsedBoosterColorBomb++;
                        break;
                    case BoosterType.ButterflyBoost:
                        SingleScript<Board>.I.levelProgressInfo.UsedBoosterButterfly++;
                        break;
                }

                PlayerProfile.ChangeBoostersAmount(t, -1);
            }

            if (boostersToApplyCount == 0 && finished != null)
            {
                finished();
            }
        };

        foreach (BoosterType boosterType in startBoosters)
        {
            // Copies the loop variable so each closure captures its own booster type.
            BoosterType type = boosterType;
            // The returned applier is discarded because the work happens in its constructor. A
            // null result for an unknown type means that booster's callback never fires, so
            // finished is never reached.
            StartBoosterAppliersFactory.Create(boosterType, r => startBoosterApplied(r, type));
        }
    }
}
