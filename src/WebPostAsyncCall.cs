/*
 * Builds a POST request description, made of the URL, matching header key and value arrays, and a
 * string body. It passes that to a platform-specific external call under the name "Post". Execute
 * turns the input into a string first, and the callbacks are forwarded untouched.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;

public class WebPostAsyncCall : MonoBehaviour, IPostAsyncCall
{
	public static IPostAsyncCall Init()
	{
		string uid = Guid.NewGuid().ToString();
		GameObject go = new GameObject(uid);
		var res = go.AddComponent<WebPostAsyncCall>();
		DontDestroyOnLoad(go);
		return res;
	}

	public void Execute(string endpoint, object input, Action<string> success, Action<string> fail, float requestTimeLimitSeconds = 5.0f, bool needTicket = true)
	{
		// A string input is sent as it is; any other object is serialized with JsonMapper.ToJson
		// before it reaches the inner overload.
		Execute(SingleScript<ProxyOrganism>.Instance.BackendLink, endpoint, input is string ? (string)input : JsonMapper.ToJson(input), success, fail);
	}

	public void Execute(string url, string endpoint, object input, Action<string> success, Action<string> fail, float requestTimeLimitSeconds = 5.0f, bool needTicket = true)
	{
		StartCoroutine(Post(url + endpoint, input is string ? (string)input : JsonMapper.ToJson(input), success, fail));
	}

	public struct PostRequest
	{
		public string url;
		public string[] headerKeys;
		public string[] headerValues;
		public string data;
	}

	protected IEnumerator Post(string url, string data, Action<string> success, Action<string> fail)
	{
		PostRequest req = new PostRequest();
		req.url = url;
		// Four headers matched by index with the values below. The content type is always
		// application/json, and a null ticket is sent as an empty string.
		req.headerKeys = new string[] { "Content-Type", "withCredentials", "TICKET", "version" };
		req.headerValues = new string[] { "application/json", "true", SingleScript<AuthProvider>.Instance.Ticket ?? string.Empty, CurrentVersion.BuildVersion };
		req.data = data;

		PlatformSpecificFactory.CreateExternalAsynchCall().Execute("Post", req, success, fail);

		// The request is handed off before this first yield, so it starts when StartCoroutine is
		// called.
		yield return null;
	}
}
