/*
 * Copies the target's world position onto _me in every LateUpdate, including in edit mode, after
 * Update movement has been applied.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TransformFollower : MonoBehaviour
{
    [SerializeField] private Transform _target;
    [SerializeField] private Transform _me;

    private void LateUpdate()
    {
        _me.position = _target.position;
    }
}
