/*
 * Exposes Unity's StartCoroutine and StopCoroutine as public calls, so other code can run
 * coroutines on this component.
 */
using System.Collections;
using UnityEngine;

public class Invoker : SSingleton<Invoker>
{
	public Coroutine DoCoroutine(IEnumerator ienumerator)
	{
		return StartCoroutine(ienumerator);
	}

	public void DoStopCoroutine(IEnumerator coroutine)
	{
		StopCoroutine(coroutine);
	}
}
