/*
 * iOS config: asset bundles load from dataPath/Raw, and the backend link is a fixed HTTPS address.
 */
using UnityEngine;
using Assets.Scripts.System;

public class IOSConfig : IConfig
{
    public string GetAssetBundlesLink()
    {
        return Application.dataPath + "/Raw";
    }

    public string GetBackendLink()
    {
        return "https://mw.game-backend.example/";
    }
}
