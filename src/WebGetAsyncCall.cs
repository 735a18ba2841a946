/*
 * Builds a GET request description, made of a URL plus matching arrays of header keys and values.
 * It hands that description to a platform-specific external call under the name "Get", along with
 * the callbacks. This component does not read the response itself.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;

public class WebGetAsyncCall : MonoBehaviour, IGetAsyncCall
{
	public const string key = "YOUR_KEY_HERE";

	public static IGetAsyncCall Init()
	{
		string uid = Guid.NewGuid().ToString();
		GameObject go = new GameObject(uid);
		var res = go.AddComponent<WebGetAsyncCall>();
		DontDestroyOnLoad(go);
		return res;
	}

	public void Execute(string endpoint, Action<string> success, Action<string> fail, float requestTimeLimitSeconds = 5.0f, bool needTicket = true)
	{
		// The target is the backend link from ProxyOrganism joined with the endpoint.
		Execute(SingleScript<ProxyOrganism>.Instance.BackendLink, endpoint, success, fail);
	}

	public void Execute(string url, string endpoint, Action<string> success, Action<string> fail, float requestTimeLimitSeconds = 5.0f, bool needTicket = true)
	{
		StartCoroutine(Get(url + endpoint, success, fail));
	}

	public struct GetRequest
	{
		public string url;
		public string[] headerKeys;
		public string[] headerValues;
	}	

	protected IEnumerator Get(string url, Action<string> success, Action<string> fail)
	{
		GetRequest req = new GetRequest();
		req.url = url;
		// Keys and values are matched by index. A null ticket becomes an empty string, so the
		// TICKET header is always present.
		req.headerKeys = new string[] { "withCredentials", "TICKET", "version" };
		req.headerValues = new string[] { "true", SingleScript<AuthProvider>.Instance.Ticket ?? string.Empty, CurrentVersion.BuildVersion };

		PlatformSpecificFactory.CreateExternalAsynchCall().Execute("Get", req, success, fail);

		// StartCoroutine runs the code up to this yield right away, so the request is handed off
		// during Execute.
		yield return null;
	}
}
