/*
 * On Awake, finds the sibling Animator and, once it is initialized or missing, writes the
 * serialized integer state to the parameter named stateName.
 */
using UnityEngine;

public class AnimatorStateSetter : Script
{

    [SerializeField] private string stateName;
    [SerializeField] private int state;

    private Animator animator;

    private new void Awake()
    {
        animator = GetComponent<Animator>();
        DeferredRun.Run(() => animator == null || animator.isInitialized,
            () =>
            {
                if (animator != null)
                {
                    animator.SetInteger(stateName, state);
                }
            });
    }
}
