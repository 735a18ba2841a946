/*
 * Shows a debug panel in the right fifth of the screen that lets a tester choose one special item
 * type, or a colour-cycling mode, and then apply that choice to a board item by touching it.
 * Enable subscribes TouchEndedHandler to the input controller's touch-ended event. OnGUI records
 * the choice in specialItemsCheats and changeItemType, and the touch handler reads that state when
 * a touch ends. Opening the panel sets the board's CanTouch to false, and hiding it sets CanTouch
 * back to true and clears every choice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Cheats : SSingleton<Cheats> {

	private bool mCanShow = false;
	private bool mEnabled;

	private int mButtonHeight = 80;

	private int fontSize;
	private int cachedSize;

	/// <summary>
	/// At most one entry is true at a time. The key order sets the order of the toggles.
	/// </summary>
	Dictionary<SpecialItemType, bool> specialItemsCheats;

	bool changeItemType;
	/// <summary>
	/// Set when a toggle changes, so that the touch which ended on the panel is not also applied to
	/// the board.
	/// </summary>
	bool somethingWasChanged;

	public Cheats()
	{
		specialItemsCheats = new Dictionary<SpecialItemType, bool> {
			{ SpecialItemType.Bomb, false },
			{ SpecialItemType.Butterfly, false },
			{ SpecialItemType.ColorBomb, false },
			{ SpecialItemType.Flash, false },
			{ SpecialItemType.HorizontalLine, false },
			{ SpecialItemType.VerticalLine, false },
			{ SpecialItemType.Bottle, false },
			{ SpecialItemType.Rubber, false },
			{ SpecialItemType.None, false },
		};
	}

	private void OnGUI()
	{
		if (!mEnabled) return;
		
		// The height is split among the toggles plus four extra rows. For example, 1080 / (9 + 4)
		// gives 83 px buttons with a 66 px font.
		mButtonHeight = (int)(Screen.height / (specialItemsCheats.Count + 4.0f));
		fontSize = Mathf.RoundToInt(mButtonHeight * 0.8f);

		// GUI.skin is shared by all OnGUI code, so the button font size and style are saved here
		// and put back at the end.
		cachedSize = GUI.skin.button.fontSize;
		FontStyle cachedButtonFontStyle = GUI.skin.button.fontStyle;

		GUI.skin.button.fontSize = fontSize;
		GUI.skin.toggle.fontSize = Mathf.RoundToInt(fontSize * 0.5f);
		GUI.skin.button.fontStyle = FontStyle.Bold;

		GUILayout.BeginArea(new Rect(Screen.width * 0.8f, 0, Screen.width * 0.2f, Screen.height));
		GUILayout.BeginVertical();

		if (!mCanShow)
		{
			// The panel opens only while the board accepts touches, and opening it takes that
			// input away from the board.
			if (GUILayout.Button("Cheats") && SingleScript<Board>.Instance.CanTouch)
			{
				mCanShow = true;
				SingleScript<Board>.Instance.CanTouch = false;
			}
		}
		else
		{
			if (GUILayout.Button("Hide") && !SingleScript<Board>.Instance.CanTouch)
			{
				mCanShow = false;
				SingleScript<Board>.Instance.CanTouch = true;

				changeItemType = false;

				// Keys are copied with ToList because assigning through the indexer while
				// enumerating Keys directly would invalidate the enumerator.
				foreach (var value in specialItemsCheats.Keys.ToList()) specialItemsCheats[value] = false;
			}
			else
			{
				foreach (var value in specialItemsCheats.Keys.ToList())
				{
					GUILayout.BeginHorizontal("box");
					var localCached = specialItemsCheats[value];
					specialItemsCheats[value] = GUILayout.Toggle(specialItemsCheats[value], value.ToString());
					if (!specialItemsCheats[value].Equals(localCached))
					{
						somethingWasChanged = true;

						// Any change clears every toggle. Only a toggle that was off is then
						// turned back on, so clicking the active toggle leaves nothing selected.
						foreach (var valueCache in specialItemsCheats.Keys.ToList()) specialItemsCheats[valueCache] = false;

						if (!localCached)
						{
							changeItemType = false;
							specialItemsCheats[value] = true;
						}
					}
					GUILayout.EndHorizontal();
				}

				GUILayout.BeginHorizontal("box");
				changeItemType = GUILayout.Toggle(changeItemType, "Change item type", GUILayout.Height(mButtonHeight));
				// The colour-cycling mode and the special item choices exclude each other.
				if (changeItemType) foreach (var value in specialItemsCheats.Keys.ToList()) specialItemsCheats[value] = false;
				GUILayout.EndHorizontal();
			}
		}

		GUILayout.EndVertical();
		GUILayout.EndArea();

		GUI.skin.button.fontSize = cachedSize;
		GUI.skin.button.fontStyle = cachedButtonFontStyle;
	}

	void TouchEndedHandler(ScreenTouch t)
	{
		if (!mCanShow) return;

		if (somethingWasChanged)
		{
			somethingWasChanged = false;
			return;
		}

		var item = SingleScript<Board>.Instance.GetItemByPosition(t.position);
		if (item == null) return;

		// When no special type is chosen, the handler only cycles the colour. Flash and Rubber get
		// ItemType.None. Any other item gets (int)Type + 1, modulo one less than the number of
		// ItemType values; with 8 values, 6 becomes 0.
		if (specialItemsCheats.Keys.All(x => !specialItemsCheats[x]))
		{
			if (changeItemType)
				item.SetType(item.SpecialType, item.SpecialType == SpecialItemType.Flash || item.SpecialType == SpecialItemType.Rubber ? ItemType.None : (ItemType)(((int)item.Type + 1) % (Enum.GetValues(typeof(ItemType)).Length - 1)));
			return;
		}
		var currentType = specialItemsCheats.Keys.First(x => specialItemsCheats[x]);
		var currentItemType = item.Type;
		// A colourless item is given Blue, so the new special item has a concrete colour.
		if (currentItemType == ItemType.None) currentItemType = ItemType.Blue;
		item.SetType(currentType, currentItemType);
	}

	public void Enable(bool value)
	{
		// The component destroys itself only when both the level name and SceneLoader say the
		// current scene is not Game.
		if (UnityVersionDependent.LoadedLevelName != "Game" && SceneLoader.CurScene != Scenes.Game)
		{
			Destroy(this);
			return;
		}
		
		mEnabled = value;
		if (mEnabled)
		{
			if (SingleScript<InputController>.Exists) SingleScript<InputController>.Instance.TouchEnded_Event += TouchEndedHandler;
		}
		else
		{
			if (SingleScript<InputController>.Exists) SingleScript<InputController>.Instance.TouchEnded_Event -= TouchEndedHandler;
		}
	}
}
