/*
 * Goals that expose a minimum bottle percentage as a float.
 */
using Assets.Scripts.Gameplay;


public interface IGoalWithBottles
    {
        float minBottlePercent { get;  }
    }
