using UnityEngine;

/// <summary>
/// The map's heads-up widgets. A widget added to it plays its appear animation; until that has
/// finished the HUD is in transition and not Idle.
/// </summary>
public class Hud : SingleScript<Hud>
{
    private const string APPEAR_CLIP = "appear_window";

    public enum State
    {
        Idle,
        Showing
    }

    private int showingCount;

    public State CurrentState
    {
        get { return showingCount > 0 ? State.Showing : State.Idle; }
    }

    public void AddHud(Animator hud)
    {
        // "Do" = 1 plays the appear state, as in the other widget animators.
        hud.SetInteger("Do", 1);
        showingCount++;
        RunDeferred(hud.GetAnimationClipLength(APPEAR_CLIP), () => showingCount--);
    }
}
