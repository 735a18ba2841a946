using TMPro;
using UnityEngine;

/// <summary>
/// The burst of a matched timer bomb: the bomb's colour and the ticks it had left.
/// </summary>
public class TimerBombMatchedEffectController : ItemTypeDependedSpriteEffectController
{
	[SerializeField] private TextMeshPro timerLabel;

	public void Init(ItemType itemType, int timer)
	{
		Init(itemType);
		timerLabel.text = timer.ToString();
	}
}
