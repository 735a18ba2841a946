/*
 * A serializable pairing of an ItemType with a GoalInfo.GoalType.
 */
using System;

[Serializable]
public struct GoalItem
{
    public ItemType ItemType;

    public GoalInfo.GoalType GoalType;
}
