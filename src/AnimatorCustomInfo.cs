using System;
using UnityEngine;

/// <summary>
/// An animator driven by one integer state: the owner sets do_state and CheckParams hands it to the
/// animator's "do_state" parameter.
/// </summary>
[Serializable]
public class AnimatorCustomInfo
{
    public Animator animator;
    public int do_state;

    public void CheckParams()
    {
        if (animator != null && animator.gameObject.activeInHierarchy)
        {
            animator.SetInteger("do_state", do_state);
        }
    }
}
