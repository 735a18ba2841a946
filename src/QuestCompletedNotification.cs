/*
 * Shows a notification once until it is hidden; without an animator it schedules its own Hide
 * through DeferredRun.
 */
using UnityEngine;

public class QuestCompletedNotification : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	private bool showing;

	private void Awake()
	{
		Hide();
	}

	public void Show()
	{
		if (!showing)
		{
			// This flag makes repeated Show calls do nothing while the notification is visible.
			showing = true;
			gameObject.SetActive(true);
			if (animator != null)
			{
				animator.enabled = true;
			}
			else
			{
				DeferredRun.Run(1f, Hide);
			}
		}
	}

	[UICallback]
	public void Hide()
	{
		gameObject.SetActive(false);
		if (animator != null)
		{
			animator.enabled = false;
		}
		showing = false;
	}
}
