/*
 * With WithServerData serving a single /api/Holiday/Get reply, a plain game start must load a
 * Halloween holiday into HolidayController and keep its type in SaveManager's current-holiday
 * text.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class HolidayTests : GameTest
    {
        [Fact]
        public void TheServersHolidayIsLoadedAndKept()
        {
            WithServerData("{\"/api/Holiday/Get\":{\"Type\":\"Halloween\",\"StartDate\":\"2026-12-01T00:00:00\",\"FinishDate\":\"2026-12-31T00:00:00\",\"Reward\":{\"UnlimitLivesHours\":24,\"Gold\":10,\"LollipopBonusAmount\":1,\"LollipopXBonusAmount\":1},\"LevelNumbers\":[1,2,3]}}", () =>
            {
                Game.Start();

                Assert.Equal("Halloween", HolidayController.I.GetHolidayType());
                // The count matches the three entries of LevelNumbers in the served JSON.
                Assert.Equal(3, HolidayController.I.GetHolidayLevelCount());
                Assert.Contains("Halloween", SaveManager.GetCurrentHoliday());
            });
        }
    }
}
