/*
 * A blocker record holding its level, its BlockerState status and its start time as text.
 */
using UnityEngine;

public struct BlockerInfo
{
    public string Level;

    public BlockerState Status;

    public string Started;
}
