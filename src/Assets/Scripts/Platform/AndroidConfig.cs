/*
 * Android paths: asset bundles are read from inside the APK through a jar:file URL, and the
 * backend link is fixed.
 */
using UnityEngine;
using Assets.Scripts.System;

namespace Assets.Scripts.Platform
{
    public class AndroidConfig : IConfig
    {
        public string GetAssetBundlesLink()
        {
            return "jar:file://" + Application.dataPath + "!/assets/AssetBundles/";
        }

        public string GetBackendLink()
        {
            return "https://mw.game-backend.example/";
        }
    }
}
