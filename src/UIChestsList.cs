/*
 * A UI list that shows Chest items in UIChestsListElement rows.
 */
using UnityEngine;

public class UIChestsList : UIList<UIChestsListElement, Chest>
{
}
