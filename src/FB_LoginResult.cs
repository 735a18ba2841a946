/// <summary>
/// Extends FB_Result with a cancel flag fixed by the constructor, plus a user id and access token
/// that read as null until SetCredential runs.
/// </summary>
public class FB_LoginResult : FB_Result
{
    private bool _IsCanceled = false;
    private string _UserId;
    private string _AccessToken;

    public FB_LoginResult(string RawData, string Error, bool isCanceled) : base(RawData, Error)
    {
		_IsCanceled = isCanceled;
    }

    /// <summary>
    /// Nothing guards repeat calls, so each call overwrites both values together.
    /// </summary>
    public void SetCredential(string userId, string accessToken)
    {
        _UserId = userId;
        _AccessToken = accessToken;
    }

    public string UserId
    {
        get
        {
            return _UserId;
        }
    }

    public string AccessToken
    {
        get
        {
            return _AccessToken;
        }
    }

	public bool IsCanceled
	{
		get
		{
			return _IsCanceled;
		}
	}
}
