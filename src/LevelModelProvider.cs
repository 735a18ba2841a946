/*
 * Base type for sources that build a level's model from its number.
 */
using Assets.Scripts.Gameplay.Models;
using UnityEngine;
public abstract class LevelModelProvider
{
    public abstract LevelModel Provide(int levelNum);
}
