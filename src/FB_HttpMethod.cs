/// <summary>
/// HTTP verbs GET, POST and DELETE, numbered 0 to 2.
/// </summary>
public enum FB_HttpMethod
{
    GET = 0,
    POST = 1,
    DELETE = 2
}
