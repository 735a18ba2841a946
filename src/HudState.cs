/*
 * HUD visibility, Shown (0, the default) or Hidden.
 */
using UnityEngine;

public enum HudState
{
    Shown,
    Hidden
}
