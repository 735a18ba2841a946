/*
 * Re-raises four private parameterless callbacks as UnityEvents assigned in the inspector, so the
 * start and end of show and hide can drive handlers on other objects.
 */
using UnityEngine;
using UnityEngine.Events;

public class WidgetAnimEvents : MonoBehaviour
{
	public UnityEvent ShowBegin;

	public UnityEvent ShowEnd;

	public UnityEvent HideBegin;

	public UnityEvent HideEnd;

	private void OnShowBegin()
	{
		ShowBegin.Invoke();
	}

	private void OnShowEnd()
	{
		ShowEnd.Invoke();
	}

	private void OnHideBegin()
	{
		HideBegin.Invoke();
	}

	private void OnHideEnd()
	{
		HideEnd.Invoke();
	}
}
