// Stand-in for UnityEngine's AssetBundle (no asset bundles here): a loaded bundle; the bundle format is not read, so it holds no assets.
using System;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        /// <summary>
        /// Unity unpacks the bundle's assets from binary; nothing here reads that format, so the bundle
        /// comes back with no assets in it.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null)
            {
                throw new ArgumentNullException("binary");
            }
            return new AssetBundle();
        }

        /// <summary>
        /// Finishes at once; the bundle has no asset of any name, so the request's asset is null.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return new AssetBundleRequest(null);
        }

        /// <summary>
        /// Frees the bundle: the bundle object is destroyed. It handed out no assets, so there are none
        /// to unload with it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            Destroy(this);
        }
    }
}
