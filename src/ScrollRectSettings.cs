/*
 * Cancels any leftover ScrollRect movement each time the object is enabled.
 */
using UnityEngine.UI;
using UnityEngine;

public class ScrollRectSettings : MonoBehaviour
{
	public ScrollRect ScrollRectComponent;

	private void OnEnable()
	{
		ScrollRectComponent.StopMovement();
	}
}
