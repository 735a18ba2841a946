/*
 * Shows a dialogue line on the left or right side. Only one side's object is active at a time, and
 * the text is set by localization key on that side's Localize component.
 */
using UnityEngine;

public class DialogueController : MonoBehaviour
{
	public Animator AnimatorComponent;

	[SerializeField] private Localize _leftTextComponent;
	[SerializeField] private Localize _rightTextComponent;
	[SerializeField] private GameObject _leftSide;
	[SerializeField] private GameObject _rightSide;

	public void Play()
	{
	}

	public void SetText(string key, bool left)
	{
		if(left)
		{
			_leftTextComponent.ResetLocalizationText(key);
		}
		else
		{
			_rightTextComponent.ResetLocalizationText(key);
		}
	}

	public void SetSide(bool left = true)
	{
		_leftSide.SetActive(left);
		_rightSide.SetActive(!left);
	}
}
