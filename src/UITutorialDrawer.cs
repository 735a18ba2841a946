/*
 * Builds and shows the tutorial overlay: a dark shadow texture with holes cut over highlighted
 * cells and circles, a quest-giver message and an animated hand pointer. Callers open a batch with
 * StartDrawing, which clears the shared model, then describe shapes and pointer settings with the
 * Draw methods, then call DoDraw. DoDraw fades the overlay in and renders the model once the
 * message panel is available. Circle centers and pointer targets are stored as functions rather
 * than fixed points. Because of that, a screen-type change can rebuild the screen-sized texture
 * and redraw everything from the same model while it is showing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Assets.Scripts.Gameplay;

[Serializable]
public class UITutorialDrawer
{
	/// <summary>
	/// Reference size for circle radii. A radius is given as if the screen's shorter side were 720
	/// pixels, and GetScaledRadiusAccordingToPixelHeight rescales it.
	/// </summary>
	private const int DEFAULT_PIXEL_SIZE = 720;
	/// <summary>
	/// Each rect hole spans about 1.2 cell spacings, so it extends past the cell on every side.
	/// </summary>
	private const float ITEMS_OFFSET_FACTOR = 1.2f;
	/// <summary>
	/// Values written to the shadow material's _MipLevel. Shadows with any circle use 2; rect-only
	/// shadows use 4.
	/// </summary>
	private const byte CIRCLE_MIPMAP_LEVEL = 2;
	private const byte RECT_MIPMAP_LEVEL = 4;

	/// <summary>
	/// True between StartDrawing and DoDraw, so a second StartDrawing during an open batch is
	/// refused.
	/// </summary>
	private bool drawning;

	[SerializeField]
	private Camera tutorialCamera;
	[SerializeField]
	private AlphaController alphaController;
	[SerializeField]
	private Localize QuestGiverText;
	[SerializeField]
	private UITutorialMessage UITutorialMessage;
	[SerializeField]
	private Button UIButtonSkip;
	[SerializeField]
	private RawImage shadow;
	[SerializeField]
	private Shader shadowShader;
	[SerializeField]
	private TutorialUIPointer pointer;
	[SerializeField]
	private Camera uiCamera;

	[SerializeField]
	private Transform lollypopIconBottom;
	[SerializeField]
	private Transform lollypopXIconBottom;
	[SerializeField]
	private Transform lollypopIconLeft;
	[SerializeField]
	private Transform lollypopXIconLeft;

	/// <summary>
	/// Screen-sized texture and its CPU-side pixel buffer. RecreateShadowTexture replaces both
	/// together, keeping their sizes equal.
	/// </summary>
	private Texture2D shadowTexture;
	private Color32[] shadowTexturePixels;
	/// <summary>
	/// Keeps the screen-type handler from being subscribed more than once.
	/// </summary>
	private bool screenTypeChangedEventAssociated;
	/// <summary>
	/// True from DoDraw until the Hide fade completes. It decides whether a screen change triggers
	/// a redraw.
	/// </summary>
	private bool isShowing;

	/// <summary>
	/// Everything requested since StartDrawing. DrawModel and the screen-change handler both render
	/// from it.
	/// </summary>
	private class TutorialDrawerModel
	{
		public List<Position> RectsToDraw = new List<Position>();
		/// <summary>
		/// Keys are evaluated at draw time, so circle centers follow the current layout. Adding the
		/// same function twice throws, as Dictionary.Add does.
		/// </summary>
		public Dictionary<Func<Vector3>, float> RuntimeCirclesToDraw = new Dictionary<Func<Vector3>, float>();
		
		public string QuestGiverLocalizeString;
		public bool PointerActive;
		public bool PointerIsMoving;
		public Direction? PointerDirection;
		public bool PointerHandIsRight;
		public Pair<Position> PointerTargetPositions;
		/// <summary>
		/// When set and returning a non-zero point, DrawPointer aims at that point; otherwise it
		/// falls back to PointerTargetPositions.
		/// </summary>
		public Func<Vector3> FindPointerTargetPositionFunction;
		public SuggestionInfo SuggestionInfo;
        public float PointerOffsetFactor;
        public float PointerSpeedFactor;


		/// <summary>
		/// Restores defaults: factors of 1 and the right hand, the same defaults DrawMovingPointer
		/// uses.
		/// </summary>
		public void Clear()
		{
			RectsToDraw.Clear();
			RuntimeCirclesToDraw.Clear();
            QuestGiverLocalizeString = string.Empty;
            PointerActive = false; 
            PointerIsMoving = false;
            PointerTargetPositions = null;
			FindPointerTargetPositionFunction = null;
		    SuggestionInfo = null;
            PointerOffsetFactor = 1;
		    PointerDirection = null;
            PointerSpeedFactor = 1;
		    PointerHandIsRight = true;
        }
	}

	private TutorialDrawerModel model = new TutorialDrawerModel();

	/// <summary>
	/// Must run before drawing. It creates the shadow material and the first texture, sized from
	/// ScreenController.
	/// </summary>
	public void Init()
	{
		shadow.material = new Material(shadowShader);
		shadow.material.SetFloat("_MipLevel", RECT_MIPMAP_LEVEL);
		RecreateShadowTexture();

	}

	public void Activate()
	{
		if(!screenTypeChangedEventAssociated)
		{
			screenTypeChangedEventAssociated = true;
            ScreenController.ScreenTypeChanged_Event += ScreenOrientationChangedEventHandler;
		}
	}
    private void RecreateShadowTexture()
    {
        // A Texture2D is a native Unity object, so the old one is destroyed explicitly before it
        // is replaced.
        if(shadowTexture != null)
        {
            UnityEngine.Object.Destroy(shadowTexture);
        }
        // Alpha8 stores only alpha, the one channel the drawing code writes. Mipmaps are generated
        // when ShadowCompleted calls Apply.
        shadowTexture = new Texture2D(ScreenController.I.Width, ScreenController.I.Height, TextureFormat.Alpha8, true);
        shadowTexture.name = "TutorialShadow";
        shadowTexturePixels = new Color32[shadowTexture.width * shadowTexture.height];
    }

	public void OnDestroy()
	{
		// Unsubscribes only if it subscribed and the controller still exists.
		if(screenTypeChangedEventAssociated && ScreenController.Exists)
		{
			screenTypeChangedEventAssociated = false;
            ScreenController.ScreenTypeChanged_Event -= ScreenOrientationChangedEventHandler;
        }
	}

	public void StartDrawing()
	{
		if(drawning)
		{
			Debug.LogError("Trying start drawing while drawing");
			return;
		}

		// The model is cleared here rather than after drawing, so it stays intact for redraws
		// after a screen change.
		model.Clear();
		drawning = true;
	}

	public void DrawRects(IEnumerable<Position> poses)
	{
		foreach(Position pos in poses)
			DrawRect(pos);
	}

	public void DrawRect(Position pos)
	{
		// Duplicate positions are ignored, so each cell is cut only once.
		if(!model.RectsToDraw.Contains(pos))
			model.RectsToDraw.Add(pos);
	}

	public void DrawCircle(Func<Vector3> findCenterFunc, float radius)
	{
		model.RuntimeCirclesToDraw.Add(findCenterFunc, radius);
	}

	public void DrawQuestGiverMessage(string localizeKey)
	{
		model.QuestGiverLocalizeString = localizeKey;
	}

    /// <summary>
    /// Board-cell mode. DrawPointer moves the right hand between these two cells whenever no target
    /// function yields a non-zero point.
    /// </summary>
    public void DrawMovingPointer(Pair<Position> targetPositions, float pointerOffsetFactor = 1, float pointerSpeedFactor = 1)
	{
		model.PointerActive = true;
		model.PointerIsMoving = true;
	    model.PointerTargetPositions = targetPositions;
        model.PointerOffsetFactor = pointerOffsetFactor;
        model.PointerSpeedFactor = pointerSpeedFactor;
	    model.PointerHandIsRight = true;
	}

	/// <summary>
	/// Target-function mode. The pointer oscillates beside the returned point, offset along the
	/// negated direction vector, using the mirrored left hand.
	/// </summary>
	public void DrawMovingPointer(Func<Vector3> targetPosition, Direction direction, float pointerOffsetFactor = 1 , float pointerSpeedFactor = 1)
	{
	    model.PointerActive = true;
	    model.FindPointerTargetPositionFunction = targetPosition;
	    model.PointerDirection = direction;
        model.PointerOffsetFactor = pointerOffsetFactor;
        model.PointerSpeedFactor = pointerSpeedFactor;
	    model.PointerHandIsRight = false;
	}

	public void DrawBoosterHighlight(BoosterType boosterType, float radius)
	{
	    model.PointerActive = true;
	    model.PointerHandIsRight = false;
	    bool bottom;
	    // The direction is written into the model every time the function runs. After a
	    // screen-type change, the pointer therefore switches between Down for a bottom icon and
	    // Left for a side icon.
	    Func<Vector3> findFunc = () =>
	    {
	        Vector3 tempPosition = GetPositionOfBoosterIcon(boosterType, out bottom);
            model.PointerDirection = bottom ? Direction.Down : Direction.Left;
	        return tempPosition;
	    };


	    model.FindPointerTargetPositionFunction = findFunc;

	    // The same function supplies the circle's center, so the hole and the pointer target
	    // follow the icon together.
	    DrawCircle(findFunc, radius);
	}

	public void DrawSuggestionInfo(SuggestionInfo suggestionInfo)
	{
		model.SuggestionInfo = suggestionInfo;
	}

	public void DoDraw()
	{
		// Closes the batch and starts from alpha 0 before ChangeState fades toward 1.
		drawning = false;
		isShowing = true;
		alphaController.SetAlpha(0);

		DrawModel();
		UIButtonSkip.enabled = true;
		alphaController.ChangeState(1, 0.5f);
	}

	private void DrawModel()
	{
        QuestGiverText.Text.text = model.QuestGiverLocalizeString;
        DrawBase();
		// Plays the suggested match on the board only when one was requested.
		if(model.SuggestionInfo != null)
		    Board.I.PlaySuggestedMatch(model.SuggestionInfo);
	}

    private void DrawBase()
    {
        // The three render steps go through DeferredRun, gated by UITutorialMessage.IsAvailable,
        // which checks that the message's root transform is assigned.
        DeferredRun.Run(UITutorialMessage.IsAvailable, () =>
        {
            UITutorialMessage.UpdatePosition(model.RectsToDraw);
            DrawShadow();
            DrawPointer();
        });
    }

    private void ScreenOrientationChangedEventHandler(ScreenType newType)
	{
		// The texture is rebuilt on every change to match the new ScreenController size, but
		// redrawn only while the overlay is showing.
		DeferredRun.Run(Time.deltaTime, () =>
		{
            RecreateShadowTexture();
		    if (isShowing)
		    {
		        DrawBase();
		    }
		});
	}

	private void DrawShadow()
	{
		// The shadow starts fully opaque (alpha 255) and holes are then cut into it. Circle
		// centers are projected by uiCamera, rect centers by tutorialCamera.
		ClearShadowTexturePixels();
		foreach(var circle in model.RuntimeCirclesToDraw)
		{
			// Each center function is called now, so the circles reflect the current layout.
			DrawCircleInShadow(circle.Key(), circle.Value);
		}

		foreach(var rect in model.RectsToDraw)
		{
			DrawRectInTexture(rect, shadowTexturePixels);
		}
		UpdateMipLevel();
		ShadowCompleted();
	}

	private void UpdateMipLevel()
	{
		byte mipLevel = RECT_MIPMAP_LEVEL;
        if (model.RuntimeCirclesToDraw.Count > 0)
		{
			mipLevel = CIRCLE_MIPMAP_LEVEL;
		}
		shadow.material.SetFloat("_MipLevel", mipLevel);
	}

	private void DrawCircleInShadow(Vector3 pos, float radius)
	{
		Vector3 screenPos = uiCamera.WorldToScreenPoint(pos);
		// Example: radius 100 on a 1080x1920 camera gives 100 × 1080 / 720 = 150 pixels, truncated
		// to an int.
		int scaledRadius = (int) GetScaledRadiusAccordingToPixelHeight(radius);
		DrawCircleInTexture(screenPos, shadowTexturePixels, scaledRadius);

	}

	private void DrawPointer()
	{
		if(model.PointerActive)
		{
			// Screen-pixel spacing between adjacent cells, used both as the pointer offset and to
			// derive its speed.
			float screenOffset = GetDistanceBetweenCells();
			float speedFactor = GetSpeedFactorForPointer(screenOffset);
			// Ends any running oscillation before a new one starts.
			pointer.Stop();
			// A zero result, whether from no function or from a function returning the origin,
			// selects board-cell mode below.
			Vector3 fingerPos = Vector2.zero;
			if(model.FindPointerTargetPositionFunction != null)
			{
				fingerPos = model.FindPointerTargetPositionFunction();
			}

			Vector3 fromTutorialPosition;
			Vector3 toTutorialposition = Vector3.zero;
			if(fingerPos.Equals(Vector3.zero))
			{
				// Both cells are mapped from the board camera into the tutorial camera and shifted
				// half a cell spacing right and down in screen pixels.
				fromTutorialPosition = TranslateBoardToTutorialPosition(Board.I.GetCell(model.PointerTargetPositions.First).transform.position, screenOffset / 2);
				toTutorialposition = TranslateBoardToTutorialPosition(Board.I.GetCell(model.PointerTargetPositions.Second).transform.position, screenOffset / 2);
			}
			else
			{
				// The hand starts PointerOffsetFactor spacings from the target and moves half a
				// spacing farther out. For example, factor 1 and spacing 80 px give motion between
				// 80 px and 120 px from the target along the negated direction.
				var direction = model.PointerDirection.HasValue ? -model.PointerDirection.Value.ToVector3() : Vector3.zero;
				fromTutorialPosition = tutorialCamera.ScreenToWorldPoint(tutorialCamera.WorldToScreenPoint(fingerPos) + direction * screenOffset * model.PointerOffsetFactor);
				toTutorialposition = tutorialCamera.ScreenToWorldPoint(tutorialCamera.WorldToScreenPoint(fingerPos) + direction * screenOffset * (0.5f + model.PointerOffsetFactor));
                // Only target-function mode applies PointerSpeedFactor.
                speedFactor *= model.PointerSpeedFactor;
			}
		    var movingPosition = new Pair<Vector3>(fromTutorialPosition, toTutorialposition);
			pointer.RotateBetweenPositions(movingPosition, speedFactor, model.PointerDirection, model.PointerHandIsRight);
		}
		else
		{
			pointer.Hide();
		}
	}

	private float GetSpeedFactorForPointer(float screenOffset)
	{
		// Divides the tutorial-world distance between two cells by their board-world distance.
		// Both cells get the same screen offset.
		Pair<Cell> cellsPair = Board.I.GetTwoDifferentCells();
		var cell1 = cellsPair.First.transform.position;
		var cell2 = cellsPair.Second.transform.position;
		var tutPos1 = TranslateBoardToTutorialPosition(cell1, screenOffset);
		var tutPos2 = TranslateBoardToTutorialPosition(cell2, screenOffset);
		float distance1 = Vector3.Distance(cell1, cell2);
		float distance2 = Vector3.Distance(tutPos1, tutPos2);
		return distance2 / distance1;
	}

	private float GetScaledRadiusAccordingToPixelHeight(float source)
	{
		float minPixels = Mathf.Min(tutorialCamera.pixelWidth, tutorialCamera.pixelHeight);
		float scale = minPixels / DEFAULT_PIXEL_SIZE;
		return source * scale;
	}

	public void Hide(Action callback = null)
	{
		// The skip button and input stay disabled during the fade. Input comes back and isShowing
		// clears only in the completion callback, before the caller's callback runs.
		UIButtonSkip.enabled = false;
		EventSystemController.SetInputEnabled(false);
		alphaController.ChangeState(0, 0.5f, () =>
		{
			EventSystemController.SetInputEnabled(true);
			isShowing = false;
			if(callback != null)
				callback();
		});
	}


	private void ShadowCompleted()
	{
		// Apply uploads the buffer to the GPU and regenerates the mip levels.
		shadowTexture.SetPixels32(shadowTexturePixels);
		shadowTexture.Apply();
		shadow.texture = shadowTexture;
	}

	private void DrawRectInTexture(Position itemPos, Color32[] texturePixels)
	{
		float distanceBetweenCells = GetDistanceBetweenCells();
		// Half-side of the square hole. For example, spacing 80 px gives (int)(1.2 × 80 / 2) = 48,
		// a 97-pixel square centered on the cell.
		int indentToCorners = (int) (ITEMS_OFFSET_FACTOR * distanceBetweenCells / 2);
		Cell cell = Board.Instance.GetCell(itemPos);
		// The cell position is converted to UI coordinates before tutorialCamera projects it.
		Vector3 cellPos = tutorialCamera.WorldToScreenPoint(Board.Instance.TranslateBoardToUICoordinates(cell.transform.position));
		int x = (int) cellPos.x;
		int y = (int) cellPos.y;

		int fullLength = ScreenController.I.Width;
	
		// Bounds are clamped to 0 and to the screen size, and the index check below keeps writes
		// inside the buffer.
		int maxWidth = Mathf.Min(x + indentToCorners, fullLength);
		int maxHeight = Mathf.Min(y + indentToCorners, ScreenController.I.Height);

		for(int col = Mathf.Max(x - indentToCorners, 0); col <= maxWidth; col++)
		{
			for(int row = Mathf.Max(y - indentToCorners, 0); row <= maxHeight; row++)
			{
				// Row-major with row 0 at the bottom, matching Unity screen coordinates and the
				// row order SetPixels32 uses.
				int index = row * fullLength + col;
				if(index < texturePixels.Length)
				{
					texturePixels[index].a = 0;
				}
				
			}
		}
	}

	private void DrawCircleInTexture(Vector3 center, Color32[] texturePixels, int radius)
	{
		// Within the bounding square, pixels inside the radius get alpha 0 and pixels on or beyond
		// it get 255. This also re-darkens any hole another shape cut into the square's corners.
		byte alpha = 0;
		int intCenterX = (int) center.x;
		int intCenterY = (int) center.y;

		int maxWidth = Mathf.Min(intCenterX + radius, ScreenController.I.Width);
		int maxHeight = Mathf.Min(intCenterY + radius, ScreenController.I.Height);

		int fullLength = ScreenController.I.Width;

		for(int xI = Mathf.Max(intCenterX - radius, 0); xI <= maxWidth; xI++)
		{
			for(int yI = Mathf.Max(intCenterY - radius, 0); yI <= maxHeight; yI++)
			{
				int xDiff = intCenterX - xI;
				if(xDiff < 0)
					xDiff = -xDiff;

				int yDiff = intCenterY - yI;
				if(yDiff < 0)
					yDiff = -yDiff;
				// Example: radius 150 and a pixel 90 right and 120 up gives distance 150, which is
				// not below the radius, so the pixel stays dark.
				float distanceFromCenter = Mathf.Sqrt(xDiff * xDiff + yDiff * yDiff);

				if(distanceFromCenter >= radius)
				{
					alpha = 255;
				}
				else if(distanceFromCenter <= radius)
				{
					alpha = 0;
				}
				int index = yI * fullLength + xI;

				if(index < texturePixels.Length)
				{
					texturePixels[index].a = alpha;
				}
			}
		}
	}

	private void ClearShadowTexturePixels()
	{
		// Resets only alpha, the sole channel an Alpha8 texture keeps.
		for(int index = 0; index < shadowTexturePixels.Length; index++)
		{
			shadowTexturePixels[index].a = 255;
		}
	}

	/// <summary>
	/// Screen pixels per cell. If the two cells differ in column it measures along x, otherwise
	/// along y. For example, columns 2 and 5 at x 200 and 440 give 240 / 3 = 80 px.
	/// </summary>
	private float GetDistanceBetweenCells()
	{
		Pair<Cell> cells = Board.I.GetTwoDifferentCells();

		Vector3 pos1 = tutorialCamera.WorldToScreenPoint(Board.Instance.TranslateBoardToUICoordinates(cells.First.transform.position));
		Vector3 pos2 = tutorialCamera.WorldToScreenPoint(Board.Instance.TranslateBoardToUICoordinates(cells.Second.transform.position));
		
		int cellsDistance;
		float pixelDistance;
		if(cells.First.Position.Col != cells.Second.Position.Col)
		{
			cellsDistance = Mathf.Abs(cells.First.Position.Col - cells.Second.Position.Col);
			pixelDistance = Mathf.Abs(pos1.x - pos2.x);
		}
		else
		{
			cellsDistance = Mathf.Abs(cells.First.Position.Row - cells.Second.Position.Row);
			pixelDistance = Mathf.Abs(pos1.y - pos2.y);
		}
		return pixelDistance / cellsDistance;
	}

	private Vector3 GetPositionOfBoosterIcon(BoosterType boosterType, out bool bottomBooster)
	{
		// Both lollipop boosters sit at the bottom for Vertical and both Square layouts, and on
		// the left for Horizontal. Any other case logs an error and returns zero, which
		// DrawPointer treats as having no target point.
		var screenType = ScreenController.Instance.ScreenType;
		switch(boosterType)
		{
			case BoosterType.LollipopBoost:
				switch(screenType)
				{
					case ScreenType.Vertical:
					case ScreenType.SquareHorizontal:
					case ScreenType.SquareVertical:
						bottomBooster = true;
						return lollypopIconBottom.position;
					case ScreenType.Horizontal:
						bottomBooster = false;
						return lollypopIconLeft.position;
					default:
						Debug.LogError("Wrong screen type : " + screenType);
						bottomBooster = false;
						return Vector3.zero;
				}
			case BoosterType.LollipopXBoost:
				switch(screenType)
				{
					case ScreenType.Vertical:
					case ScreenType.SquareHorizontal:
					case ScreenType.SquareVertical:
						bottomBooster = true;
						return lollypopXIconBottom.position;
					case ScreenType.Horizontal:
						bottomBooster = false;
						return lollypopXIconLeft.position;
					default:
						Debug.LogError("Wrong screen type : " + screenType);
						bottomBooster = false;
						return Vector3.zero;
				}
		}
		Debug.LogError("wrong boosterType:" + boosterType);
		bottomBooster = false;
		return Vector3.zero;
	}

	/// <summary>
	/// The offset is applied in screen pixels as right and down (x positive, y negative). The
	/// position is then mapped from the board camera's screen space into the tutorial camera's
	/// world.
	/// </summary>
	private Vector3 TranslateBoardToTutorialPosition(Vector3 boardPosition, float screenOffset = 0)
	{
		return TranslateBoardToTutorialPosition(
			boardPosition, 
			new Vector3(screenOffset, -screenOffset));
	}

	private Vector3 TranslateBoardToTutorialPosition(Vector3 boardPosition, Vector3 screenOffset)
	{
		return tutorialCamera.ScreenToWorldPoint(Board.Instance.BoardCamera.WorldToScreenPoint(boardPosition) 
			+ screenOffset);
	}
}
