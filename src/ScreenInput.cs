/*
 * Converts Unity Touch values into ScreenTouch records and holds a static single-slot touch array
 * for mouse emulation. The two ToEmulTouch overloads differ in where the previous position comes
 * from: Unity's deltaPosition, or a position the caller supplies. InputEmulator's constructor
 * fills the slot from the mouse, and ResetTouch returns it to canceled with zero touches.
 */
using UnityEngine;


public static class ScreenInput
{
    public static ScreenTouch[] touches;
    public static int touchCount;

    public static ScreenTouch ToEmulTouch(this Touch touch)
    {
        ScreenTouch emul_touch = new ScreenTouch();
        emul_touch.position = touch.position;
        // The previous position is rebuilt from Unity's delta. Position (100,50) with delta (4,-2)
        // gives previous (96,52).
        emul_touch.prevPosition = touch.position - touch.deltaPosition;
        emul_touch.deltaPosition = touch.deltaPosition;
        emul_touch.timeDelta = touch.deltaTime;
        emul_touch.phase = touch.phase;

        return emul_touch;
    }

    public static ScreenTouch ToEmulTouch(this Touch touch, Vector2 prevPos)
    {
        ScreenTouch emul_touch = new ScreenTouch();
        emul_touch.position = touch.position;
        emul_touch.prevPosition = prevPos;
        // The delta is recomputed from the supplied position, not taken from Unity. Position
        // (100,50) with prevPos (90,50) gives delta (10,0). If prevPos is several frames old, the
        // delta spans all of them.
        emul_touch.deltaPosition = touch.position - prevPos;
        emul_touch.timeDelta = touch.deltaTime;
        emul_touch.phase = touch.phase;

        return emul_touch;
    }
}


public class InputEmulator
{
    public InputEmulator()
    {
        // Replaces the shared static slot. ResetTouch reads that slot, so it requires this
        // constructor to have run first.
        ScreenInput.touches = new ScreenTouch[1];
        ScreenInput.touches[0] = new ScreenTouch();
        ScreenInput.touches[0].fingerId = 0;
        ScreenInput.touches[0].position = Input.mousePosition;
        ScreenInput.touches[0].prevPosition = Input.mousePosition;
        ScreenInput.touches[0].deltaPosition = new Vector2(0f, 0f);
        ScreenInput.touches[0].timeDelta = Time.time;
        ScreenInput.touches[0].tapCount = 0;
        ScreenInput.touches[0].phase = TouchPhase.Canceled;

        ScreenInput.touchCount = 0;
    }

    public static void ResetTouch()
    {
        // Position and other fields are left as they were; only phase, time and count change.
        ScreenInput.touches[0].timeDelta = Time.time;
        ScreenInput.touches[0].phase = TouchPhase.Canceled;

        ScreenInput.touchCount = 0;
    }

    public void Emulate()
    {
    }
}
