// Stand-in for Stan's Assets' FB_UserInfo: the signed-in Facebook user's profile.
public class FB_UserInfo
{
    public string Id;
    public string Name;
    public string Birthday;
}
