// Stand-in for UnityEngine's AssetBundleRequest (no asset bundles here): a finished load from a bundle and what it found.
namespace UnityEngine
{
    public class AssetBundleRequest : ResourceRequest
    {
        internal AssetBundleRequest(Object asset)
            : base(asset)
        {
        }
    }
}
