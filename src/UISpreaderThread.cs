/*
 * Fades a spreader thread in or out: SetState asks its AlphaController for alpha 1 or 0 over 0.3.
 */
using UnityEngine;

public class UISpreaderThread : MonoBehaviour
{
	[SerializeField]
	AlphaController alphaController;

	public void SetState(bool state)
	{
		alphaController.ChangeState(state ? 1.0f : 0.0f, 0.3f);
	}
}
