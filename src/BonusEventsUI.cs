using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map's column of bonus event widgets: only widgets of enabled events are shown, and the
/// auto-sorted ones are stacked one under another.
/// </summary>
public class BonusEventsUI : MonoBehaviour
{
    [SerializeField]
    private List<BonusEventWidget> widgets = new List<BonusEventWidget>();
    [SerializeField]
    private float widgetsSpacing = -120f;

    public BonusEventWidget GetWidget(string eventType)
    {
        return widgets.Find(w => w.EventType == eventType);
    }

    /// <summary>
    /// closedWindow is the window whose closing asked for the refresh (None at scene start).
    /// </summary>
    public void RecalculateActiveWidgets(object closedWindow)
    {
        float offset = 0f;
        foreach (var widget in widgets)
        {
            widget.Reset();
            if (!NSSingleton<BonusEventsActivator>.I.IsBonusEventEnabled(widget.EventType))
                continue;

            widget.Activate();
            if (widget.AutoSort)
            {
                widget.Offset(offset);
                offset += widgetsSpacing;
            }
        }
    }
}
