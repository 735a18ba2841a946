/*
 * Credits a daily bonus pack to the player profile, scaling every gold, booster and
 * unlimited-lives amount in the pack by one multiplier.
 */
using System;
public class DailyBonusGiver
{
        public void GiveToPlayer(DailyBonusPack bonusPack, int multiplyer = 1)
    {
        PlayerProfile.IncreaseGold(bonusPack.Gold * multiplyer, false);
        PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopBoost, bonusPack.Lollipop * multiplyer);
        PlayerProfile.ChangeBoostersAmount(BoosterType.LollipopXBoost, bonusPack.LollipopX * multiplyer);
        PlayerProfile.ChangeBoostersAmount(BoosterType.UnivBombBoost, bonusPack.UniversalBomb * multiplyer);
        PlayerProfile.ChangeBoostersAmount(BoosterType.ColorBombBoost, bonusPack.ColorBomb * multiplyer);
        PlayerProfile.ChangeBoostersAmount(BoosterType.ButterflyBoost, bonusPack.Butterfly * multiplyer);
        // Lives time is scaled through its tick count, so a 15-minute duration with multiplier 3
        // adds 45 minutes.
        TimeSpan timeMul = TimeSpan.FromTicks(bonusPack.UnlimitedLivesDuration.Ticks * multiplyer);
        PlayerProfile.AddUnlimitedLivesTime(timeMul);
    }
}
