using UnityEngine;

/// <summary>
/// An effect drawn with the sprite of the item's colour: Init picks it from the sprites set per
/// colour. Sibling of ItemTypeDependedColorEffectController, which tints one sprite instead.
/// </summary>
public class ItemTypeDependedSpriteEffectController : EffectController
{
	[SerializeField] private Sprite blue;
	[SerializeField] private Sprite yellow;
	[SerializeField] private Sprite red;
	[SerializeField] private Sprite green;
	[SerializeField] private Sprite pink;
	[SerializeField] private Sprite orange;
	[SerializeField] private Sprite sea;

	[SerializeField] private SpriteRenderer sprite;

	public void Init(ItemType itemType)
	{
		Sprite itemSprite = red;

		switch (itemType)
		{
			case ItemType.Blue:
				itemSprite = blue;
				break;

			case ItemType.Yellow:
				itemSprite = yellow;
				break;

			case ItemType.Green:
				itemSprite = green;
				break;

			case ItemType.Pink:
				itemSprite = pink;
				break;

			case ItemType.Orange:
				itemSprite = orange;
				break;

			case ItemType.Sea:
				itemSprite = sea;
				break;
		}

		sprite.sprite = itemSprite;
	}
}
