/*
 * Base contract for components whose transparency is read and set as one value.
 */
using UnityEngine;

public abstract class AlphaChangeable : MonoBehaviour
{
    public abstract void SetAlpha(float t);
    public abstract float GetAlpha();
}
