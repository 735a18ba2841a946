/*
 * Sends JSON POST requests through Unity's WWW and reports the response text or an error message
 * to callbacks. Init puts a new component on its own persistent GameObject. Execute turns the
 * input into a string and passes it to Post, which checks the ticket, adds headers and waits on
 * the request with a time limit. Post destroys the GameObject once the request ends, so each
 * instance serves one request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class StandalonePostAsyncCall : MonoBehaviour, IPostAsyncCall
{
	public static IPostAsyncCall Init()
	{
		// The GUID name keeps each request object distinct, and DontDestroyOnLoad keeps it alive
		// across scene loads until Post destroys it.
		string uid = Guid.NewGuid().ToString();
		GameObject go = new GameObject(uid);
		var res = go.AddComponent<StandalonePostAsyncCall>();
		DontDestroyOnLoad(go);
		return res;
	}

	public void Execute(string endpoint, object input, Action<string> success, Action<string> fail, float requestTimeLimitSeconds = 5.0f, bool needTicket = true)
	{
		// A string input is sent as it is; any other object is serialized with JsonMapper.ToJson.
		Execute(SingleScript<ProxyOrganism>.Instance.BackendLink, endpoint, input is string ? (string)input : JsonMapper.ToJson(input), success, fail, requestTimeLimitSeconds, needTicket);
	}

	public void Execute(string url, string endpoint, object input, Action<string> success, Action<string> fail, float requestTimeLimitSeconds = 5.0f, bool needTicket = true)
	{
		Post(url + endpoint, input is string ? (string)input : JsonMapper.ToJson(input), success, fail, requestTimeLimitSeconds, needTicket);
	}

	protected void Post(string url, string data, Action<string> success, Action<string> fail, float requestTimeLimitSeconds, bool needTicket)
	{
		if (needTicket)
		{
			// Without a ticket, nothing is sent: fail receives the URL and the reason, and the
			// object is destroyed at once.
			if (string.IsNullOrEmpty(SingleScript<AuthProvider>.I.Ticket))
			{
				fail.Invoke (url + " failed due ticket is null or empty");
				GameObject.Destroy(gameObject);
				return;
			}
		}

		Dictionary<string, string> headers = new Dictionary<string, string>
		{
			{ "Content-Type", "application/json" },
			{ "withCredentials", "true" },
			{ "TICKET", SingleScript<AuthProvider>.Instance.Ticket },
			{ "version", CurrentVersion.BuildVersion },
		};

		WWW request = new WWW(url, System.Text.Encoding.UTF8.GetBytes(data), headers);

		// With the default limit, a timeout gives fail the message "<url> time outed. Limit time =
		// 5".
		request.ContinueWith((WWWRespondState respondState) =>
		{
			switch (respondState)
			{
				case WWWRespondState.Completed:
					{
						string recv = request.text;
						success.Invoke(recv);
					}
					break;
				case WWWRespondState.TimeOuted:
					fail.Invoke(url + " time outed. Limit time = " + requestTimeLimitSeconds);
					break;
				case WWWRespondState.Failed:
					fail.Invoke(url + " " + request.error);
					break;
				// In any other state, an error is logged and neither callback runs, but the object
				// is still destroyed.
				default:
					Debug.LogError("Unexpected respond state : " + respondState);
					break;
			}
			GameObject.Destroy(gameObject);
		}, requestTimeLimitSeconds);
	}
}
