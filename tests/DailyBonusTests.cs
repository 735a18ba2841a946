/*
 * Checks one day's cycle on DailyBonusManager. Once PlayerProfile is ready and the manager is
 * initialised, the drawn pack must stay fixed and be stored by SaveManager. Giving the bonus must
 * then add the pack's gold times the day multiplier, clear the stored choice and mark the day as
 * used.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DailyBonusTests : GameTest
    {
        [Fact]
        public void TheDrawnBonusStaysTheSameUntilItIsGivenAndIsGivenOncePerDay()
        {
            Game.Start();
            // RunUntil waits up to 30f for the profile, and the manager is initialised only after
            // that.
            Assert.True(Engine.RunUntil(() => PlayerProfile.IsReady, 30f));
            var bonus = NSSingleton<DailyBonusManager>.I;
            bonus.Init();
            Assert.False(bonus.ActivatedToday);

            DailyBonusPackType drawn = bonus.GetRandomPack();
            // Twenty further draws must all return the first result, which means repeated draws
            // return the saved choice rather than drawing again.
            for (int i = 0; i < 20; i++)
            {
                Assert.Equal(drawn, bonus.GetRandomPack());
            }
            Assert.Equal(drawn, SaveManager.GetDailyBonusSavedBonusChoice());

            // Gold and the pack are read before GiveDailyBonus so the expected total can be built
            // from them: for example, 100 gold, a pack of 10 and a multiplier of 2 must give 120.
            int gold = PlayerProfile.Gold;
            DailyBonusPack pack = bonus.GetPackByType(drawn);
            bonus.GiveDailyBonus(drawn);

            Assert.Equal(gold + pack.Gold * bonus.GetCurDayMultiplier(), PlayerProfile.Gold);
            Assert.Equal(DailyBonusPackType.None, SaveManager.GetDailyBonusSavedBonusChoice());
            Assert.True(bonus.ActivatedToday);
        }
    }
}
