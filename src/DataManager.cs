/*
 * Registers the singleton instance on Awake and sets a debug flag when O is pressed.
 */
using UnityEngine;

public class DataManager : SingleScript<DataManager>
{
	private bool showDebug = false;


    private void Awake()
    {
        InitInstance(true);
    }

	private void Update () {
		if (Input.GetKeyDown ("o"))	showDebug = true;
	}
}
