using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The board's background image. Once it is up it tells the camera effect which image it is, so
/// the effect can frame the board with it.
/// </summary>
[RequireComponent(typeof(Image))]
public class Match3Back : MonoBehaviour
{
	public event Action<Image> event_backSelected;

	private void Start()
	{
		if (event_backSelected != null)
		{
			event_backSelected(GetComponent<Image>());
		}
	}
}
