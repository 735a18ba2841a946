using Assets.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The item of an editor cell. Type None means no item; a null type is an item of a random colour.
/// Its description is the item text of the level format: a colour letter (or "?" for a random
/// colour that carries a special), then the special's mark, then a timer bomb's ticks; a plain
/// random-colour item writes nothing.
/// </summary>
public class LDItem : MonoBehaviour
{
    [SerializeField] private Text label;

    private ItemType? type = ItemType.None;
    private SpecialItemType specialItemType = SpecialItemType.None;
    private object specialItemTypeParam;

    public bool Exists
    {
        get { return type != ItemType.None; }
    }

    public ItemType? Type
    {
        get { return type; }
        set
        {
            type = value;
            if (!Exists)
            {
                specialItemType = SpecialItemType.None;
                specialItemTypeParam = null;
            }

            label.text = GetDescription();
        }
    }

    public SpecialItemType SpecialItemType
    {
        get { return specialItemType; }
    }

    /// <summary>
    /// A special on a cell with no item makes an item of a random colour.
    /// </summary>
    public void SetSpecialItemType(SpecialItemType newSpecialItemType, object param)
    {
        if (!Exists)
        {
            type = null;
        }

        specialItemType = newSpecialItemType;
        specialItemTypeParam = newSpecialItemType == SpecialItemType.TimerBomb
            ? param ?? LDField.DEFAULT_TICKS_FOR_TIMER_BOMB
            : null;

        label.text = GetDescription();
    }

    public string GetDescription()
    {
        if (!Exists)
        {
            return string.Empty;
        }

        var description = type == null
            ? (specialItemType != SpecialItemType.None ? "?" : string.Empty)
            : GetColourLetter(type.Value);

        description += specialItemType.GetAbbreviation();
        if (specialItemType == SpecialItemType.TimerBomb)
        {
            description += specialItemTypeParam;
        }

        return description;
    }

    private static string GetColourLetter(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.Red: return "R";
            case ItemType.Blue: return "B";
            case ItemType.Green: return "G";
            case ItemType.Yellow: return "Y";
            case ItemType.Pink: return "P";
            case ItemType.Orange: return "O";
            case ItemType.Sea: return "S";
        }

        return "?";
    }
}
