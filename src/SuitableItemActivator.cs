/*
 * Shows the single child object that matches an item or a goal. Every GameObject in the relevant
 * serialized dictionary is deactivated, then the entry for a freshly built key is activated; if no
 * entry matches, an error is logged and all stay hidden. Because a new key instance is built on
 * each call, a lookup can only match when the key types compare by value.
 */
using System;
using UnityEngine;

public class SuitableItemActivator : MonoBehaviour
{
    public EffectSpriteItem spriteItems;
    public EffectGoalItem goalSpriteItems;

    public void ActivateSuitableItemSprite(Item item)
    {
        ActivateSuitableItemSprite(item.Type, item.SpecialType);
    }

    public void ActivateSuitableItemSprite(ItemType itemType, SpecialItemType sItemType)
    {
        var item = new SpriteItem
        {
            ItemType = itemType,
            SpecialItemType = sItemType
        };

        spriteItems.Keys.ForEach(key => spriteItems[key].SetActive(false));

        if (spriteItems.Keys.Contains(item))
            spriteItems[item].SetActive(true);
        else
            Debug.LogError("SuitableItemActivator has no corresponding sprite: ItemType = " + itemType +
                           ", SpecialItemType = " + sItemType);
    }

    public void ActivateSuitableGoalSprite(GoalInfo.GoalType goalType)
    {
        // Goals without an item use ItemType.None as the item part of their key.
        ActivateSuitableGoalSprite(goalType, ItemType.None);
    }

    public void ActivateSuitableGoalSprite(GoalInfo.GoalType goalType, ItemType itemType)
    {
        var item = new GoalItem
        {
            GoalType = goalType,
            ItemType = itemType
        };

        goalSpriteItems.Keys.ForEach(key => goalSpriteItems[key].SetActive(false));

        if (goalSpriteItems.Keys.Contains(item))
            goalSpriteItems[item].SetActive(true);
        else
            Debug.LogError("SuitableItemActivator has no corresponding sprite: GoalType = " + goalType +
                           ", ItemType = " + itemType);
    }
}

/// <summary>
/// Concrete non-generic subclasses, so that Unity can serialize these dictionaries as fields.
/// </summary>
[Serializable]
public class EffectSpriteItem : SerializableDictionary<SpriteItem, GameObject>
{}

[Serializable]
public class EffectGoalItem : SerializableDictionary<GoalItem, GameObject>
{}
