/*
 * Places the animated child 500 units above its local origin with the Animator off. The Animator
 * is then switched on and off again, each step deferred through DeferredRun.Run with 1. The null
 * checks skip either step if the Animator is gone by then.
 */
using UnityEngine;

public class ComingSoonWidget : MonoBehaviour
{
	[SerializeField] private Animator _animator;

	private void Awake()
	{
		_animator.transform.localPosition = Vector3.up * 500;

		_animator.enabled = false;
		Show();
	}

	public void Show()
	{
		DeferredRun.Run(1, () =>
		{
			if (_animator != null)
			{
				_animator.enabled = true;

				DeferredRun.Run(1, () =>
				{
					if (_animator != null)
					{
						_animator.enabled = false;
					}
				});
			}
		});
	}

	public void SetPosition(Vector2 globalPosition)
	{
		transform.position = globalPosition;
		// Keeps the given world x and y but zeroes the local z within the parent.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
	}
}
