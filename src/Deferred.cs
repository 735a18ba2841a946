/*
 * Deferred.All joins several Deferreds. Success gets all responses, ordered by array position,
 * once every one has resolved, and fail runs only for the first rejection. All must run before
 * Resolve or Reject, since it sets the callbacks they call.
 */
using System;
using System.Linq;
using UnityEngine;

internal class Deferred
{
    int i;
    Action<int, string> success;
    Action<string> fail;

    public void Resolve(string obj)
    {
        success(i, obj);
    }

    public void Reject(string obj)
    {
        fail(obj);
    }

	private void SetCallbacks(int i, Action<int, string> success, Action<string> fail)
	{
		this.i = i;
		this.success = success;
		this.fail = fail;
	}

	public static void All(Deferred[] promises, Action<string> fail, Action<string[]> success)
	{
		var responses = new string[promises.Length];
		var completed = new bool[promises.Length];
		// Example: with two promises resolving 1 then 0, success runs on the second resolve with
		// [r0, r1].
		Action<int, string> newSuccess = (i, r) =>
		{
			responses[i] = r;
			completed[i] = true;
			if (completed.All(c => c))
			{
				success(responses);
			}
		};
		bool failedHandled = false;
		Action<string> newFail = (s) =>
		{
			if (failedHandled)
			{
				Debug.Log("Failed once called. Its enough");
				return;
			}

			failedHandled = true;
			fail(s);
		};

		for (int i = 0; i < promises.Length; i++)
		{
			promises[i].SetCallbacks(i, newSuccess, newFail);
		}
	}
}
