/*
 * Shows the UI objects that belong to the current screen type, hides the rest, and fits the board
 * camera's viewport rect between the UI panels of that layout. Awake and every ScreenController
 * resolution change run fSetOrientation. It reads the screen type, sizes the camera through
 * fSetCameraPosition, scales or toggles each type's object groups, reapplies the stored blocker
 * flags, and asks the layout's OrientationPanel, if there is one, to relayout. Objects in the
 * GameObjects lists are hidden by zero scale instead of deactivation, which is what PanelIsActive
 * tests.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScreenOrientationPanel : Script 
{
	[SerializeField]
	private Camera BoardCamera;
	[SerializeField]
	private CanvasScaler Scaler;

	[SerializeField]
	private ScreenOrientationGameObjects ScreenOrientationGameObjects;

	[SerializeField]
	private RectTransform VerTop;
	[SerializeField]
	private RectTransform VerBot;
	[SerializeField]
	private RectTransform HorLeft;
	[SerializeField]
	private RectTransform SqrLeft;

	/// <summary>
	/// Viewport fractions trimmed from each side; fSetCameraPosition doubles them to cover both
	/// sides.
	/// </summary>
	private readonly float VERTICAL_INDENT = 0.02f;
	private readonly float HORIZONTAL_INDENT = 0.03f;

	/// <summary>
	/// Extra camera offsets that apply in full when Get4_3Coeff is 0 and shrink to nothing at 1,
	/// because Mathf.Lerp clamps its factor.
	/// </summary>
	private readonly float DeltaCamRectPosXForLandscape4_3 = 0.03f;
	private readonly float DeltaCamRectPosYForPortrait4_3 = -0.01f;

	/// <summary>
	/// Last values passed to SetUIBlockerActive, kept so that fSetOrientation can apply them to the
	/// new layout's blockers after an orientation change.
	/// </summary>
	private bool lollypopBlocked;
	private bool lollypopXBlocked;

	ScreenType mCurOrientation;

	private void Awake()
	{
		fSetOrientation();
		ScreenController.ResolutionChanged_Event += ResChangedHandler;
	}

	void OnDestroy()
	{
		ScreenController.ResolutionChanged_Event -= ResChangedHandler;
	}

	void fSetOrientation ()
	{
		mCurOrientation = SSingleton<ScreenController>.I.ScreenType;
		fSetCameraPosition ();
		
		foreach (ScreenType aOrient in ScreenOrientationGameObjects.Keys) 
		{
			if (aOrient == mCurOrientation)
				continue;
			
			foreach (GameObject aObj in ScreenOrientationGameObjects[aOrient].GameObjects) 
			{
				aObj.transform.localScale = Vector3.zero;
			}

			foreach (GameObject aObj in ScreenOrientationGameObjects[aOrient].GameObjectsForSetActive)
			{
				aObj.SetActive(false);
			}
		}

		// The current layout is shown after all other types are hidden, so an object listed under
		// several types ends up visible.
		foreach (GameObject aObj in ScreenOrientationGameObjects[mCurOrientation].GameObjects) 
		{
			aObj.transform.localScale = Vector3.one;
		}

		foreach (GameObject aObj in ScreenOrientationGameObjects[mCurOrientation].GameObjectsForSetActive) 
		{
			aObj.SetActive(true);
		}
		SetUIBlockerActive(lollypopBlocked, lollypopXBlocked);

		var orientationPanel = ScreenOrientationGameObjects[mCurOrientation].GameObjects.FirstOrDefault(a => a.GetComponent<OrientationPanel>() != null);
		if (orientationPanel != null)
		{
			orientationPanel.GetComponent<OrientationPanel>().HandleResolutionChanged(); //reorder all content to fit screen in OrientationPanel
		}
	}

	void fSetCameraPosition ()
	{
		float viewportWidth, viewportHeight, viewportX, viewportY, indent;

		indent = 
			(mCurOrientation == ScreenType.Horizontal
				||	mCurOrientation == ScreenType.SquareHorizontal
			)
			? HORIZONTAL_INDENT
			: VERTICAL_INDENT;
		indent *= 2f; // right and left

		// Square layouts also take out the vertical space of the bottom panel, or for
		// SquareVertical the difference between the bottom and top panels' anchored y, as a
		// fraction of the reference height.
		if (mCurOrientation == ScreenType.SquareHorizontal)
			indent += VerBot.anchoredPosition.y / Scaler.referenceResolution.y;
		else if (mCurOrientation == ScreenType.SquareVertical)
			indent += (VerBot.anchoredPosition.y - VerTop.anchoredPosition.y) / Scaler.referenceResolution.y;

		//Find correct camera rect by controled screensize
		float screenW = SSingleton<ScreenController>.I.Width;
		float screenH = SSingleton<ScreenController>.I.Height;

		//pillarbox and letterbox
		if (screenW >= screenH) 
		{
			float squareSizeRatio = screenH / screenW;

			viewportHeight = 1f - indent;
			viewportWidth = 1f * squareSizeRatio * viewportHeight;

			viewportX = fGetPos(0.5f, viewportWidth);
			viewportY = fGetPos(0.5f, viewportHeight);
		} 
		else 
		{
			// On a tall screen the width is 1 minus the indent and the height is scaled by W/H.
			// SquareVertical scales only the indent, so it keeps almost the full height.
			var squareSizeRatio = screenW / screenH;
			
			if (mCurOrientation == ScreenType.SquareVertical)
			{
				viewportHeight = 1f - indent * squareSizeRatio;
			}
			else 
			{
				viewportHeight = (1f - indent) * squareSizeRatio;
			}

			viewportY = fGetPos(0.5f, viewportHeight);

			viewportWidth = 1f - indent;
			viewportX = fGetPos(0.5f, viewportWidth);
		}

		// Shifts the centred rect by half of the side panels' anchored offsets, converted to
		// viewport fractions, plus the 4:3 correction.
		switch (mCurOrientation)
		{
			case ScreenType.Horizontal:
				viewportX += HorLeft.anchoredPosition.x / fGetCanvasWidth() * 0.5f;
				viewportX += Mathf.Lerp(DeltaCamRectPosXForLandscape4_3, 0f, SSingleton<ScreenController>.I.Get4_3Coeff());
				break;
			case ScreenType.Vertical:
			case ScreenType.SquareVertical:
				viewportY += (VerTop.anchoredPosition.y + VerBot.anchoredPosition.y) / Scaler.referenceResolution.y * 0.5f;
				viewportY += Mathf.Lerp(DeltaCamRectPosYForPortrait4_3, 0f, SSingleton<ScreenController>.I.Get4_3Coeff());
				// Vertical layouts always span the full width, which overrides the x and width
				// computed above.
				viewportX = 0f;
				viewportWidth = 1f;
				break;
			default:
				viewportX += SqrLeft.anchoredPosition.x / fGetCanvasWidth() * 0.5f;
				viewportY += VerBot.anchoredPosition.y / Scaler.referenceResolution.y * 0.5f;
				break;
		}

		// Each component is rounded to two decimals, so small resolution changes can leave the
		// rect unchanged.
		BoardCamera.rect = new Rect((float)Math.Round(viewportX,2), (float)Math.Round(viewportY,2), (float)Math.Round(viewportWidth,2), (float)Math.Round(viewportHeight,2));
	}

	/// <summary>
	/// Returns the start coordinate that centres a span of the given size on edge. For example,
	/// (0.5, 0.94) gives 0.03.
	/// </summary>
	float fGetPos (float edge, float size)
		=> edge - size * 0.5f;

	float fGetCanvasWidth()
	{
		// Canvas width in reference units when the height is matched to the reference height at
		// the real aspect ratio. For example, a reference height of 1080 on a 1920x1080 screen
		// gives 1920.
		return Scaler.referenceResolution.y / ((float)Screen.height / Screen.width);
	}

	void ResChangedHandler ()
	{
		fSetOrientation();
	}

	/// <summary>
	/// Stores the flags and applies them to the current layout's blockers only. Blockers of other
	/// layouts keep their state until fSetOrientation switches to them.
	/// </summary>
	public void SetUIBlockerActive(bool lollipop, bool lollipopX)
	{
		lollypopBlocked = lollipop;
		lollypopXBlocked = lollipopX;
		ScreenOrientationGameObjects[mCurOrientation].lollipopBlocker.SetActive(lollipop);
		ScreenOrientationGameObjects[mCurOrientation].lollipopXBlocker.SetActive(lollipopX);
	}

	public bool PanelIsActive(OrientationPanel orientationPanel)
	{
		// A panel counts as active unless its scale is exactly zero, which is how fSetOrientation
		// hides it.
		return !orientationPanel.transform.localScale.Equals(Vector3.zero);
	}
}
