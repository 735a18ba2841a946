/*
 * Draws a generator marker. Init parents, scales and turns it by the generator's facing and hides
 * its content; SetGeneratorActive moves it and shows or hides it. SetSpecialTypes lays out one
 * icon per distinct special type, fanned across the panel. Scale follows the board camera's
 * viewport height, so UpdateUIPosition keeps the size in step.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;


public class GeneratorSpriteSetter : MonoBehaviour
{
	private const float SIDE_SPRITE_ANGLE_EULER = 25f;
	private const float Y_COL_SPRITE_OFFSET = -0.05f;
    private const float PANEL_WIDTH = 1.4f;
    private const float SIZE = 1.6f;

	private readonly Vector3 OFFSET_FROM_CENTER = new Vector3(0f, 1f, -1f);

	[SerializeField]
	private Transform content;

	[SerializeField]
	private GameObject generatorBack;

	[SerializeField]
    private Transform generatingItems;

    [SerializeField]
    private List<SpecialItemObject> specialItemObjects;

	private float zRotation;

	public Position Position { get; private set; }

    public void Init(Transform root, Position position, Direction direction)
    {
	    transform.parent = root;

		Position = position;
        transform.localScale = Vector3.one * SIZE;

        content.localPosition = OFFSET_FROM_CENTER;
        content.gameObject.SetActive(false);

        // A direction outside these four leaves zRotation unchanged, which is 0 on the first Init.
        switch (direction)
		{
			case Direction.Down:
				zRotation = 0f;
				break;
			case Direction.Right:
				zRotation = 90f;
				break;
			case Direction.Up:
				zRotation = 180f;
				break;
			case Direction.Left:
				zRotation = 270f;
				break;
		}

	    transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, zRotation));
    }

    public void SetGeneratorActive(Vector3 position, bool value)
    {
	    UpdateUIPosition(position);
        content.gameObject.SetActive(value);
    }

	public void UpdateUIPosition(Vector3 position)
	{
		transform.position = position;
        // For example, a camera rect height of 0.5 gives a scale of 1.6 × 0.5 = 0.8.
        transform.localScale = Vector3.one * SIZE * SingleScript<Board>.I.BoardCamera.rect.height; 
    }

    public void SetSpecialTypes(List<SpecialItemType> specialTypes)
    {
	    var types = specialTypes.Where(x => x != SpecialItemType.None).ToList();
	    types = SetUpItems(types);

        ResetGenerator();

        generatorBack.SetActive(true);

	    // The panel is split into count+1 gaps: with 3 types, each column is 1.4 / 4 = 0.35 wide.
	    float colWidth = PANEL_WIDTH / (types.Count + 1);
	    int index = 0;

	    foreach (SpecialItemType specialType in types)
	    {
		    var itemObject = specialItemObjects.FirstOrDefault(x => x.ItemType == specialType);
		    if (itemObject == null)
		    {
			    Debug.LogError("There is no sprite for this special items generator!");
			    continue;
		    }

		    index++;
			ActivateItemObject(itemObject.ItemTransform, index, types.Count, colWidth);
	    }
    }

	private void ResetGenerator()
	{
		foreach (Transform child in generatingItems)
		{
			child.gameObject.SetActive(false);
		}
	}

	private List<SpecialItemType> SetUpItems(List<SpecialItemType> specialTypes)
	{
		for (int i = 0; i < specialTypes.Count; i++)
		{
			// With three or more types, a Butterfly in slot 1 is swapped into slot 0, so it is
			// laid out first.
			if (specialTypes.Count >= 3 && i > 0 && i < 2 && specialTypes[i] == SpecialItemType.Butterfly)
			{
				var firstadd = specialTypes[0];
				specialTypes[0] = SpecialItemType.Butterfly;
				specialTypes[i] = firstadd;
			}

			// Any entry whose underlying value is 0 becomes HorizontalLine, and Distinct then
			// merges any duplicates this creates.
			if (specialTypes[i] == 0) specialTypes[i] = SpecialItemType.HorizontalLine;
		}

		return specialTypes.Distinct().ToList();
	}

	private void ActivateItemObject(Transform itemTransform, int index, int count, float colWidth)
	{
		itemTransform.gameObject.SetActive(true);

		foreach (Transform child in itemTransform)
		{
			child.gameObject.SetActive(true);
		}

		// With count 3, indexes 1 to 3 give -1, 0 and 1; with count 2, they give -0.5 and 0.5.
		float colIndex = index - (count + 1)/2f; //scale ->  -1.5 -0.5  0.5  1.5 |  -1 0 1  |  -0.5  0.5
		// Rounds away from zero, so -0.5 becomes -1 and 1.5 becomes 2, giving side icons whole
		// steps of drop and tilt.
		float roundColIndex = Mathf.Sign(colIndex)*Mathf.CeilToInt(Mathf.Abs(colIndex));

		float yOffset = Mathf.Abs(roundColIndex)*Y_COL_SPRITE_OFFSET/count;

		itemTransform.localPosition = new Vector3(colWidth*colIndex, yOffset, 0f);
		// Side icons tilt by 25/count degrees per step in opposite directions. Subtracting
		// zRotation cancels the parent's turn, so the tilt is set relative to the world rather
		// than the generator's facing.
		itemTransform.localRotation = Quaternion.Euler(0f, 0f, -roundColIndex*SIDE_SPRITE_ANGLE_EULER/count - zRotation);
	}

	[System.Serializable]
    private class SpecialItemObject
    {
        public SpecialItemType ItemType;
        public Transform ItemTransform;
    }
}
