/*
 * Shows editable fields for item acceleration, start speed and max speed near the bottom-left
 * corner. The fields start from Item's current static values, and Apply parses all three and
 * writes them back, which changes them for every item.
 */
using UnityEngine;

public class ItemsSpeedDebug : MonoBehaviour
{
	private string curSpeedAcceleration = Item.SPEED_ACCELERATION.ToString();
	private string curStartSpeed = Item.START_SPEED.ToString();
	private string maxSpeed = Item.MAX_SPEED.ToString();
	
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(0, Screen.height - 100, 150, 300));

		GUILayout.BeginHorizontal();
		// Labels are drawn black and fields white by switching GUI.contentColor around each label.
		GUI.contentColor = Color.black;
		GUILayout.Label("Acceleration:", GUILayout.Width(100));
		GUI.contentColor = Color.white;
		curSpeedAcceleration = GUILayout.TextField(curSpeedAcceleration);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUI.contentColor = Color.black;
		GUILayout.Label("Start speed:", GUILayout.Width(100));
		GUI.contentColor = Color.white;
		curStartSpeed = GUILayout.TextField(curStartSpeed);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUI.contentColor = Color.black;
		GUILayout.Label("Max speed:", GUILayout.Width(100));
		GUI.contentColor = Color.white;
		maxSpeed = GUILayout.TextField(maxSpeed);
		GUILayout.EndHorizontal();

		if (GUILayout.Button("Apply"))
		{
			Item.SPEED_ACCELERATION = float.Parse(curSpeedAcceleration);
			Item.START_SPEED = float.Parse(curStartSpeed);
			Item.MAX_SPEED = float.Parse(maxSpeed);
		}

		GUILayout.EndArea();
	}
}
