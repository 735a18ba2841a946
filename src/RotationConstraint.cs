/*
 * Pins the object's world rotation to FixedWorldRotation, in Euler degrees, every frame, including
 * in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RotationConstraint : MonoBehaviour
{
	private Transform _transform;

	public Vector3 FixedWorldRotation = Vector3.one;

	private void Awake()
	{
		_transform = base.transform;
	}

	private void Update()
	{
		_transform.rotation = Quaternion.Euler(FixedWorldRotation);
	}
}
