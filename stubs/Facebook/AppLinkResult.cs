// Stand-in for the Facebook SDK for Unity's app-link result: holds what the query answered.
namespace Facebook.Unity
{
    internal class AppLinkResult : IAppLinkResult
    {
        public string RawResult { get; set; }

        public string Error { get; set; }

        public bool Cancelled { get; set; }

        public string Url { get; set; }

        public string TargetUrl { get; set; }

        public string Ref { get; set; }
    }
}
