using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The daily fortune wheel: it spins by itself once open and the twist stops it on the drawn pack, which is then given.
    public class FortuneWheelTests : GameTest
    {
        [Fact]
        public void TwistStopsTheSpinningWheelOnTheDrawnPacksSector()
        {
            Game.Start();
            WindowController.I.OpenWindow(PopupType.FortuneWheelWindow);
            Engine.Run(1f);
            FortuneWheelWindow window = (FortuneWheelWindow)WindowController.I.FocusWindow;
            FWRotator wheel = window.GetComponentInChildren<FWRotator>(true);
            Assert.True(wheel.IsRolling);
            Assert.False(wheel.IsStopping);
            int sectorsEntered = 0;
            wheel.OnNewSectorEnter += () => sectorsEntered++;

            // The pack is drawn (and kept) when the spin starts.
            int sector = DailyBonusManager.instance.GetPackIndex(SaveManager.GetDailyBonusSavedBonusChoice());
            window.TwistButton();
            Assert.True(wheel.IsStopping);
            Assert.True(Engine.RunUntil(() => !wheel.IsRolling, 20f));

            float expected = (360f - sector * 45f) % 360f;
            float z = wheel.transform.localRotation.eulerAngles.z;
            float off = ((z - expected) % 360f + 540f) % 360f - 180f;
            Assert.True(Mathf.Abs(off) < 0.5f, "wheel at " + z + ", sector " + sector);
            Assert.True(sectorsEntered >= 16);
            Assert.True(DailyBonusManager.instance.ActivatedToday);
            Assert.Equal(DailyBonusPackType.None, SaveManager.GetDailyBonusSavedBonusChoice());
        }

        // From the map: the twist shows the reward, which is credited; "Get reward" closes the window; not twice a day.
        [Fact]
        public void TheWheelFromTheMapCreditsItsRewardOnceADayAndCloses()
        {
            OpenMap(12);
            Func<int> owned = () => PlayerProfile.Gold + new[] { BoosterType.LollipopBoost, BoosterType.LollipopXBoost, BoosterType.UnivBombBoost, BoosterType.ColorBombBoost, BoosterType.ButterflyBoost }.Sum(t => PlayerProfile.GetBoostersAmount(t));
            int before = owned();

            Game.Command("call SceneGuiAdv.OpenPopup FortuneWheelWindow");
            Game.Command("wait 3");
            Game.Command("call FortuneWheelWindow.TwistButton");
            Game.Command("wait 15");
            Game.Command("call FortuneWheelWindow.TwistButton");
            Game.Command("wait 3");

            Assert.True(owned() > before);
            Assert.NotEqual(PopupType.FortuneWheelWindow, WindowController.CurrentWindowType);
            Assert.DoesNotContain("Exception", Log.ToString());
            Assert.True(DailyBonusManager.instance.ActivatedToday);
        }
    }
}
