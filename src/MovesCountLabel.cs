using TMPro;
using UnityEngine;

/// <summary>
/// The moves left on the HUD; a change can be shown with a bounce of the label.
/// </summary>
public class MovesCountLabel : MonoBehaviour
{
	private const string CHANGED_ANIMATION = "moves_changed";

	[SerializeField] private TextMeshProUGUI label;
	[SerializeField] private Animator animator;

	public void Set(string moves, bool animate)
	{
		label.text = moves;
		if (animate)
		{
			animator.Play(CHANGED_ANIMATION, 0, 0f);
		}
	}
}
