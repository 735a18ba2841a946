/*
 * Three bear sizes; Small is 0 and the default.
 */
using UnityEngine;

public enum BearSizeType
{
    Small,
    Normal,
    Big
}
