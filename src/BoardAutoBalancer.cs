/*
 * Adds a new item type to the board when a match reports exactly 15, 25 or 30 moves in a row and
 * the board is not crushing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BoardAutoBalancer : MonoBehaviour
{
    static readonly List<int> MovesInRowNeedToAddNewItemType = new List<int> { 15, 25, 30 };

    void Awake()
    {
        SingleScript<Board>.I.ItemsMatchedEvent += ItemsMatchedEventHandler;
    }

    private void OnDestroy()
    {
        // The Board may already be gone here, so its existence is checked before unsubscribing.
        if (SingleScript<Board>.Exists)
        {
            SingleScript<Board>.I.ItemsMatchedEvent -= ItemsMatchedEventHandler;
        }
    }

    void ItemsMatchedEventHandler(int movesInRow)
    {
        if (!SingleScript<Board>.I.CrushingNow && MovesInRowNeedToAddNewItemType.Contains(movesInRow)) 
        {
            SingleScript<Board>.I.AddNewItemType();
        }
    }
}
