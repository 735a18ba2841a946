/*
 * Downloads asset bundles by name, caches them and hands them to callers through callbacks, so
 * concurrent loads of one name share a single download. Names come from the BundleNames enum, and
 * the URL is ProxyOrganism's AssetbundlesLink plus the name plus ".hd". _loadingInProgress is true
 * while a download runs, false once the bundle is cached, and absent otherwise; fUnload and
 * BundlesLoaded both read it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Collections;

public class BundleController : SSingleton<BundleController>
{
    private Dictionary<string, AssetBundle> _loadedBundles = new Dictionary<string, AssetBundle>();
    private Dictionary<string, bool> _loadingInProgress = new Dictionary<string, bool>();

    /// <summary>
    /// GetBundleName indexes this array by casting the enum to int, so it depends on the enum
    /// values running from 0 to n-1.
    /// </summary>
    private static readonly string[] bundleNames = Enum.GetNames(typeof(BundleNames));

    /// <summary>
    /// Also true when nothing has been requested yet.
    /// </summary>
    public bool BundlesLoaded
    {
        get
        {
            return !_loadingInProgress.Values.Any(itm => itm);
        }
    }

    public static int BundlesAmount
    {
        get
        {
            return bundleNames.Length;
        }
    }

    void Awake()
    {
        SceneLoader.FirstStep_Event += SceneLoadHandler;
    }

    public static string GetBundleName(BundleNames name)
    {
        return bundleNames[(int)name];
    }

    public static string GetBundleName(int index)
    {
        return bundleNames[index];
    }

    public static void Load(string bundleName, Action<string, AssetBundle> callback = null)
    {
        Instance.fLoad(bundleName, callback);
    }

    public static void Unload(string bundleName, bool withAllObjects)
    {
        Instance.fUnload(bundleName, withAllObjects);
    }

    /// <summary>
    /// The bundle must already be cached; otherwise the dictionary indexer throws
    /// KeyNotFoundException.
    /// </summary>
    public void LoadAndUseAsset(string bundleName, string assetName, Action<object> callback)
    {
        StartCoroutine(LoadAssetAsync(_loadedBundles[bundleName], assetName, callback));
    }

    public void LoadAndUseAsset(AssetBundle bundle, string assetName, Action<object> callback)
    {
        StartCoroutine(LoadAssetAsync(bundle, assetName, callback));
    }

    IEnumerator LoadAssetAsync(AssetBundle bundle, string assetName, Action<object> callback)
    {
        var request = bundle.LoadAssetAsync(assetName);
        yield return new WaitWhile(() => !request.isDone);

        if (callback != null)
            callback(request.asset);
    }

    /// <summary>
    /// Callbacks waiting per bundle name; the list is cleared once a download succeeds.
    /// </summary>
    Dictionary<string, List<Action<string, AssetBundle>>> loadCallbacks = new Dictionary<string, List<Action<string, AssetBundle>>>();

    /// <summary>
    /// A cached bundle calls back at once, synchronously. Otherwise the callback is queued, and a
    /// download starts only if none is running. Example: two Load calls before the download ends
    /// start one coroutine, and both callbacks fire when it completes.
    /// </summary>
    void fLoad(string bundleName, Action<string, AssetBundle> callback)
    {

        if (_loadedBundles.ContainsKey(bundleName))
        {
            if (callback != null)
                callback(bundleName, _loadedBundles[bundleName]);
        }
        else
        {

            if (!loadCallbacks.ContainsKey(bundleName))
                loadCallbacks.Add(bundleName, new List<Action<string, AssetBundle>>());
            if (callback != null)
                loadCallbacks[bundleName].Add(callback);

            if (!_loadingInProgress.ContainsKey(bundleName) || !_loadingInProgress[bundleName])
                StartCoroutine(LoadBundle(bundleName));
        }
    }

    /// <summary>
    /// Acts only on a cached bundle; names that are downloading or unknown are ignored. While
    /// callbacks are queued, it retries through RunDeferred until the list is empty or holds only
    /// nulls. Removing both entries lets a later Load download the bundle again.
    /// </summary>
    void fUnload(string bundleName, bool withAllObjects)
    {
        if (_loadingInProgress.ContainsKey(bundleName) && !_loadingInProgress[bundleName])
        {
            if (loadCallbacks.ContainsKey(bundleName) && loadCallbacks[bundleName] != null && loadCallbacks[bundleName].Count > 0)
                RunDeferred(
                    () => !loadCallbacks.ContainsKey(bundleName) || loadCallbacks[bundleName] == null || loadCallbacks[bundleName].Count == 0 || loadCallbacks[bundleName].All(a => a == null),
                    () =>
                    {
                        fUnload(bundleName, withAllObjects);
                    }
                );
            else
            {
                _loadedBundles[bundleName].Unload(withAllObjects);
                _loadedBundles.Remove(bundleName);
                _loadingInProgress.Remove(bundleName);
            }
        }
    }

    void SceneLoadHandler()
    {
    }

    IEnumerator LoadBundle(string bundleName)
    {
        // Marked before the first yield, so a Load arriving during the download queues its
        // callback instead of starting another coroutine.
        _loadingInProgress.Add(bundleName, true);

        string link = ProxyOrganism.Instance.AssetbundlesLink;

        string quality = ".hd";

        AssetBundle bundle;
        using (WWW loader = new WWW(link + bundleName + quality))
        {
            yield return loader;
            // On error the in-progress entry is cleared so a later Load starts a new download;
            // queued callbacks stay queued until a download for this name succeeds.
            if (loader.error != null)
            {
                Debug.LogError("WWW download had an error: " + loader.error);
                _loadingInProgress.Remove(bundleName);
                yield break;
            }

            bundle = loader.assetBundle;
        }
        // Cached before the callbacks run, so a Load made from inside a callback is answered at
        // once.
        _loadedBundles.Add(bundleName, bundle);
        _loadingInProgress[bundleName] = false;

        if (loadCallbacks.ContainsKey(bundleName))
        {
            loadCallbacks[bundleName].Do(
                callback =>
                {
                    if (callback != null)
                        callback(bundleName, bundle);
                }
            );

            loadCallbacks[bundleName].Clear();
        }
    }

    protected override void OnDestroy()
    {
    }
}
