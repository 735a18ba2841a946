// Stand-in for the Facebook SDK for Unity's IAppLinkResult: the answer to an app-link query.
namespace Facebook.Unity
{
    public interface IAppLinkResult : IResult
    {
        string Url { get; }

        string TargetUrl { get; }

        string Ref { get; }
    }
}
