/*
 * Moves a UI element to one of four preset anchored positions for the current screen type,
 * following ScreenTypeChanged_Event while enabled. SetActive(false) puts back the position
 * captured in Awake and makes the element ignore type changes until it is reactivated.
 */
using UnityEngine;

public class ScreenTypeDrivenPosition : MonoBehaviour
{
	private RectTransform _rectTransform;

	private Vector2 defaultPosition;

	[SerializeField]
	private Vector3 _horizontal;

	[SerializeField]
	private Vector3 _squareHorizontal;

	[SerializeField]
	private Vector3 _squareVertical;

	[SerializeField]
	private Vector3 _vertical;

	private bool isActive;

	private void Awake()
	{
		isActive = true;
		_rectTransform = GetComponent<RectTransform>();
		// Captured before any preset is applied, so it is the layout's own position.
		defaultPosition = _rectTransform.anchoredPosition;
	}

	public void OnEnable()
	{
		OnResolutionChanged(SSingleton<ScreenController>.I.ScreenType);
		ScreenController.ScreenTypeChanged_Event += OnResolutionChanged;
	}

	public void SetActive(bool value)
	{
		isActive = value;
		if (!value)
		{
			_rectTransform.anchoredPosition = defaultPosition;
		}
		else
		{
			OnResolutionChanged(SSingleton<ScreenController>.I.ScreenType);
		}
	}

	private void OnDisable()
	{
		ScreenController.ScreenTypeChanged_Event -= OnResolutionChanged;
	}

	private void OnResolutionChanged(ScreenType type)
	{
		if (!isActive)
		{
			return;
		}
		switch (type)
		{
		case ScreenType.Vertical:
			// The Vector3 presets convert to Vector2 here, so their z values are dropped; screen
			// types not listed leave the position unchanged.
			_rectTransform.anchoredPosition = _vertical;
			break;
		case ScreenType.Horizontal:
			_rectTransform.anchoredPosition = _horizontal;
			break;
		case ScreenType.SquareHorizontal:
			_rectTransform.anchoredPosition = _squareHorizontal;
			break;
		case ScreenType.SquareVertical:
			_rectTransform.anchoredPosition = _squareVertical;
			break;
		}
	}
}
