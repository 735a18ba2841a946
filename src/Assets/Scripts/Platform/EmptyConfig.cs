/*
 * Config whose asset bundle and backend links are both empty strings.
 */
using Assets.Scripts.System;

namespace Assets.Scripts.Platform
{
    public class EmptyConfig : IConfig
    {
        public string GetAssetBundlesLink()
        {
            return string.Empty;
        }

        public string GetBackendLink()
        {
            return string.Empty;
        }
    }
}
