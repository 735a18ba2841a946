using System;

/// <summary>
/// Key of an item sprite: colour and special kind. A struct, so two keys with the same fields are
/// equal.
/// </summary>
[Serializable]
public struct SpriteItem
{
    public ItemType ItemType;

    public SpecialItemType SpecialItemType;
}
