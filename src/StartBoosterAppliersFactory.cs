/*
 * Maps a booster type to the applier that performs it, where constructing the applier is what
 * applies the booster. Unknown types log an error and return null without calling finished.
 */
using UnityEngine;

public static class StartBoosterAppliersFactory
{
    public static StartBoosterApplier Create(BoosterType boosterType, System.Action<bool> finished)
    {
        switch (boosterType)
        {
            case BoosterType.UnivBombBoost:
                return new SpecialItemBoosterApplier(SpecialItemType.Flash, finished);
            case BoosterType.ColorBombBoost:
                return new SpecialItemBoosterApplier(SpecialItemType.ColorBomb, finished);
            case BoosterType.ButterflyBoost:
                return new ButterflyBoosterApplier(finished);
            default:
                Debug.LogError("Cant create applier for : " + boosterType);
                return null;
        }
    }
}
