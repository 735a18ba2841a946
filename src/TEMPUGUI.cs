/*
 * Draws a 300-by-300 button at the top-left of the screen that destroys the TextMeshProUGUI
 * objects under the window canvas, inactive ones included.
 */
using UnityEngine;
using TMPro;

public class TEMPUGUI : MonoBehaviour
{
	static System.Action<TextMeshProUGUI> cwk;

	void OnGUI()
	{
		if (GUI.Button(new Rect(0, 0, 300, 300), "TEMP"))
		{
			SSingleton<WindowController>.I.CanvasTransform.GetComponentsInChildren<TextMeshProUGUI>(true).
				Do(a =>
					{
						Destroy(a.gameObject);
					}
			);
		}
	}
}
