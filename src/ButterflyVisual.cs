/*
 * Shows a butterfly in a given item type's look by swapping the sprites on its body and two wing
 * renderers. SetType looks the type up in a serialized dictionary of SpriteInfo entries, each
 * holding the three sprites for one type.
 */
using System;
using UnityEngine;
using Assets.Scripts.Gameplay.Cells;

public class ButterflyVisual : MonoBehaviour
{
	public SpriteRenderer body;                                                      // renderer для спрайта тела
	public SpriteRenderer leftWing;                                                  // renderer для спрайта левого крыла
	public SpriteRenderer rightWing;                                                 // renderer для спрайта правого крыла
	public SpriteInfoDictionary sprites;

	public void SetType(ItemType type)
	{
		// A type with no entry logs an error and returns early, leaving the renderers with
		// whatever sprites they already had.
		if (!sprites.Keys.Contains(type))
		{
			Debug.LogError("Can't find SpriteInfo for " + type);
			return;
		}

		var info = sprites[type];
		body.sprite = info.sprite_body;
		leftWing.sprite = info.sprite_leftWing;
		rightWing.sprite = info.sprite_rightWing;
	}

	[Serializable]
	public class SpriteInfo
	{
		public Sprite sprite_body;                                                    // спрайты бабочки
		public Sprite sprite_leftWing;
		public Sprite sprite_rightWing;
	}

	[Serializable]
	public class SpriteInfoDictionary : SerializableDictionary<ItemType, SpriteInfo> // сериализует информацию о спрайтах бабочки
	{
	}
}
