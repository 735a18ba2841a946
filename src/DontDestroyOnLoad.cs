/*
 * Keeps the GameObject that holds this component alive across scene loads, from Awake on.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	public DontDestroyOnLoad()
	{
	}

	void Awake()
	{
		Object.DontDestroyOnLoad(gameObject);
	}
}
