/*
 * Resizes a RectTransform whenever Screen.width changes, checking in LateUpdate and in GetSize.
 * Fill mode covers the screen along one axis and keeps the design aspect ratio. Fit mode shrinks
 * the panel only when it is too large. The result is applied either as a scale relative to the
 * design size or as a new size in canvas units.
 */
using UnityEngine;

public class ScreenSizeFitter : MonoBehaviour
{
	[SerializeField]
	[Tooltip("Canvas of the scene.")]
	private Canvas canvas;

	[Tooltip("Scale object and all it's content.")]
	[SerializeField]
	private bool scaleWrapper;

	[Tooltip("Fill all screen by this object.")]
	[SerializeField]
	private bool fillTheScreen;

	/// <summary>
	/// Starts at 0, so the first check after Start always applies a size.
	/// </summary>
	private float screenWidth;

	private Vector2 wrapperOriginSize;

	private RectTransform rectTransform;

	/// <summary>
	/// Converts the design size recorded in Start to screen pixels using the canvas x scale. For
	/// example, 800x600 at scale 0.5 gives 400x300.
	/// </summary>
	private Vector2 OriginSize => wrapperOriginSize * canvas.transform.localScale.x;

	private void Start()
	{
		rectTransform = (base.transform as RectTransform);
		wrapperOriginSize = rectTransform.rect.size;
	}

	private void LateUpdate()
	{
		fCheckOrientationChanges();
	}

	public Vector2 GetSize()
	{
		fCheckOrientationChanges();
		return rectTransform.rect.size;
	}

	private void fCheckOrientationChanges()
	{
		// Only width is compared, so a change in height alone does not trigger a resize.
		if (!screenWidth.Equals(Screen.width))
		{
			screenWidth = Screen.width;
			fChangeWrapper(fillTheScreen);
		}
	}

	private void fChangeWrapper(bool fillScreen)
	{
		if (fillScreen)
		{
			fFillWrapper();
		}
		else
		{
			fFitWrapper();
		}
	}

	private void fFillWrapper()
	{
		if (Screen.width < Screen.height)
		{
			// In portrait, the full height is used and the width follows the aspect ratio. For
			// example, 400x300 on a 720x1280 screen becomes about 1706.7x1280, overflowing the
			// width.
			fSetWrapperSize(new Vector2(OriginSize.x / OriginSize.y * Screen.height, Screen.height));
		}
		else
		{
			fSetWrapperSize(new Vector2(Screen.width, OriginSize.y / OriginSize.x * Screen.width));
		}
	}

	private void fFitWrapper()
	{
		if (Screen.width < Screen.height)
		{
			// Fit only shrinks. If the panel already fits, it is kept at its design size.
			if (Screen.width < OriginSize.x)
			{
				fSetWrapperSize(new Vector2(Screen.width, OriginSize.y / OriginSize.x * Screen.width));
			}
			else
			{
				fSetWrapperSize(OriginSize);
			}
		}
		else if (Screen.height < OriginSize.y)
		{
			// In landscape with too little height, the height clamps to the screen and the width
			// follows the aspect ratio.
			fSetWrapperSize(new Vector2(OriginSize.x / OriginSize.y * Screen.height, Screen.height));
		}
		else
		{
			fSetWrapperSize(OriginSize);
		}
	}

	private void fSetWrapperSize(Vector2 size)
	{
		if (scaleWrapper)
		{
			fSetWrapperScale(size);
			return;
		}
		// Divides pixel sizes by the canvas x scale to get canvas units, using x for both axes as
		// OriginSize does.
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x / canvas.transform.localScale.x);
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y / canvas.transform.localScale.x);
	}

	private void fSetWrapperScale(Vector2 size)
	{
		// Skips scaling when the design size has a zero side, which avoids dividing by zero.
		if (!OriginSize.x.Equals(0f) && !OriginSize.y.Equals(0f))
		{
			Vector3 localScale = new Vector3(size.x / OriginSize.x, size.y / OriginSize.y, 1f);
			base.transform.localScale = localScale;
		}
	}
}
