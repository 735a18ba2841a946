/*
 * Keeps which start boosters are chosen in a static list shared by every instance, so choices
 * survive between windows. Init rebuilds each button from that list. ApplySelected copies it into
 * BoardParams.StartBoosters and then empties it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartBoosters : MonoBehaviour
{
    [SerializeField]
    private StartBooster[] startBoosters;

    private static List<BoosterType> selectedBoosters = new List<BoosterType>();

    public void Init(PopupType rootWindow)
    {
        foreach (var tmpStartBooster in startBoosters)
        {
            tmpStartBooster.Init(rootWindow, selectedBoosters.Contains(tmpStartBooster.TargetBooster));
        }
    }

    public static void SetBoosterSelected(BoosterType type, bool value)
    {
        // Adding checks for an existing entry, so a booster type is never listed twice.
        bool contains = selectedBoosters.Contains(type);
        if (value)
        {
            if (!contains)
            {
                selectedBoosters.Add(type);
            }
        }
        else
        {
            if (contains)
            {
                selectedBoosters.Remove(type);
            }
        }
    }

    public void ApplySelected()
    {
        // BoardParams is cleared first, so it ends up holding exactly the current selection.
        BoardParams.StartBoosters.Clear();
        BoardParams.StartBoosters.AddRange(selectedBoosters);
        ClearButtonsSelection();
    }

    public void ClearSelected()
    {
        // Only the board list is emptied; the static selection stays.
        BoardParams.StartBoosters.Clear();
    }

    public void ClearButtonsSelection()
    {
        selectedBoosters.Clear();
    }
}
