/*
 * Tints an effect sprite to match an item type, using a colour set in the inspector for each type.
 */
using UnityEngine;

public class ItemTypeDependedColorEffectController : EffectController
{
	[SerializeField] private Color blue;
	[SerializeField] private Color yellow;
	[SerializeField] private Color red;
	[SerializeField] private Color green;
	[SerializeField] private Color pink;
	[SerializeField] private Color orange;
	[SerializeField] private Color sea;

	[SerializeField] private SpriteRenderer sprite;

	public void Init(ItemType itemType)
	{
		// Red is the fallback, so any item type not handled below also tints red.
		Color itemColor = red;
		
		switch (itemType)
		{
			case ItemType.Blue:
				itemColor = blue;
				break;
				
			case ItemType.Red:
				itemColor = red;
				break;
				
			case ItemType.Yellow:
				itemColor = yellow;
				break;
				
			case ItemType.Green:
				itemColor = green;
				break;
				
			case ItemType.Pink:
				itemColor = pink;
				break;
				
			case ItemType.Orange:
				itemColor = orange;
				break;
				
			case ItemType.Sea:
				itemColor = sea;
				break;
		}

		sprite.color = itemColor;
	}
}
