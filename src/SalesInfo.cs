/*
 * Serves the sale offers held in DynamicVariables.I.Sales: lookups by sale id or pack number,
 * per-pack reward amounts, and marking a sale bought after its pack is purchased, once Init has
 * subscribed to IPayments. TryGetImages fills each sale's icon and image sprites, either from a
 * file cache under the temporary cache path or through an Invoker coroutine download. Concurrent
 * requests for one URL share a single download through downloadsInProgress, whose waiting
 * callbacks are flushed when that download ends. TEMP builds a fixed nine-sale container and
 * returns it as JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class SalesInfo
{
    /// <summary>
    /// Token inside sale image URLs that cor_DownloadImage replaces with the config's backend link.
    /// </summary>
    private const string IMAGE_URL_SERVER_TOKEN = "{serverUrl}";
    /// <summary>
    /// Subfolder of Application.temporaryCachePath where downloaded sale images are stored under
    /// their file names.
    /// </summary>
    private const string SALES_TEXTURES_DIR = "SalesImages";

    public static void Init()
    {
        // Each call adds one more subscription, and every subscription runs OnPurchaseSuccess on
        // each successful purchase.
        IPayments.OnPurchaseSuccess_Event += OnPurchaseSuccess;
    }

    /// <summary>
    /// Every sale whose packNum equals the purchased pack is saved as bought, so several sales
    /// sharing one pack number are all marked, not just the first.
    /// </summary>
    private static void OnPurchaseSuccess(int packNum)
    {
        // If some sale pack was purchased mark it as bought
        foreach (var sale in GetInfo().items)
            if (sale.packNum == packNum)
                SaveManager.SaveSaleBought(sale.saleId, true);
    }

    // Download textures
    public static void TryGetImages()
    {
        // Returns early while no sales container or item array is loaded.
        if (GetInfo() == null || GetInfo().items == null)
            return;

        GetInfo().items.Do((SaleInfo a) =>
        {
            // The icon is requested whenever it is missing, even if iconUrl is empty. In that case
            // cor_DownloadImage hands back a null sprite unless a cached file already matches
            // iconFileName.
            if (a.icon == null)
                GetIcon(a, delegate (Sprite sprite)
                {
                    // UpdateSalesInfo is skipped while BonusEventsActivator.isNull is true;
                    // otherwise it runs once for each finished sprite, icon and image separately.
                    if (!BonusEventsActivator.isNull)
                        BonusEventsActivator.I.UpdateSalesInfo();
                });

            // Unlike the icon, the image is fetched only when imageUrl is non-empty.
            if (a.image == null && !string.IsNullOrEmpty(a.imageUrl))
                GetImage(a, delegate (Sprite sprite)
                {
                    if (!BonusEventsActivator.isNull)
                        BonusEventsActivator.I.UpdateSalesInfo();
                });
        });
    }

    /// <summary>
    /// Each call reads DynamicVariables.I.Sales afresh, so a replaced container takes effect on the
    /// next lookup.
    /// </summary>
    public static SalesContainer GetInfo()
    {
        return DynamicVariables.I.Sales;
    }

    public static SaleInfo GetSaleInfo(string saleId)
    {
        // Returns the first sale with this id, or null if none matches. LINQ throws if items is
        // null.
        return GetInfo().items.FirstOrDefault(a => a.saleId == saleId);
    }
    
    public static SaleInfo GetSaleInfo(int packNum)
    {
        // Returns the first sale with this pack number, or null if there is none.
        return GetInfo().items.FirstOrDefault(a => a.packNum == packNum);
    }

    /// <summary>
    /// All the amount getters return -1 when no sale has this pack number, so 0 means the sale
    /// exists but grants none of that reward. With the TEMP data, pack 17 gives gold 400 and
    /// lollipops 0, and pack 99 gives -1.
    /// </summary>
    public static int GetGoldAmount(int packNum)
    {
        var info = GetSaleInfo(packNum);
        if (info != null)
            return info.goldAmount;

        return -1;
    }

    public static int GetLollipopAmount(int packNum)
    {
        var info = GetSaleInfo(packNum);
        if (info != null)
            return info.lollipopAmount;

        return -1;
    }

    public static int GetLollipopXAmount(int packNum)
    {
        var info = GetSaleInfo(packNum);
        if (info != null)
            return info.lollipopXAmount;

        return -1;
    }

    public static int GetUniversalBombAmount(int packNum)
    {
        var info = GetSaleInfo(packNum);
        if (info != null)
            return info.universalBombAmount;

        return -1;
    }

    public static int GetColorBombAmount(int packNum)
    {
        var info = GetSaleInfo(packNum);
        if (info != null)
            return info.colorBombAmount;

        return -1;
    }

    public static int GetUnlimitedLivesSeconds(int packNum)
    {
        var info = GetSaleInfo(packNum);
        if (info != null)
            return info.unlimitedLivesSeconds;

        return -1;
    }

    public static int GetButterfliesAmount(int packNum)
    {
        var info = GetSaleInfo(packNum);
        if (info != null)
            return info.butterfliesAmount;

        return -1;
    }

    /// <summary>
    /// The sprite is stored on the sale before the callback runs, so sale.image is already set when
    /// the caller hears back. After a failed download that value is null.
    /// </summary>
    public static void GetImage(SaleInfo sale, Action<Sprite> callback)
    {
        Action<Sprite> result = delegate (Sprite sprite)
        {
            sale.image = sprite;

            if (callback != null)
                callback(sprite);

        };

        GetTexture(sale.imageUrl, sale.imageFileName, result);
    }

    /// <summary>
    /// Same as GetImage, but uses iconUrl, iconFileName and the icon field.
    /// </summary>
    public static void GetIcon(SaleInfo sale, Action<Sprite> callback)
    {
        Action<Sprite> result = delegate (Sprite sprite)
        {
            sale.icon = sprite;

            if (callback != null)
                callback(sprite);
        };

        GetTexture(sale.iconUrl, sale.iconFileName, result);
    }

    /// <summary>
    /// Maps a download URL to the callbacks waiting for it. A key exists only from the first
    /// request until that download finishes or fails.
    /// </summary>
    private static Dictionary<string, List<Action<Sprite>>> downloadsInProgress = new Dictionary<string, List<Action<Sprite>>>();
    
    private static void GetTexture(string url, string fileName, Action<Sprite> callback)
    {
        // Creates the cache folder on first use. Cache hits depend only on the file name, so two
        // sales with one file name share a single cached image.
        string texturesDirPath = Application.temporaryCachePath + "/" + SALES_TEXTURES_DIR;
        if (!Directory.Exists(texturesDirPath))
            Directory.CreateDirectory(texturesDirPath);
        string textureFilepath = texturesDirPath + "/" + fileName;

        // A cached file is read at once and the callback runs before GetTexture returns; otherwise
        // the callback runs later, when the download ends.
        if (File.Exists(textureFilepath))
            CreateSprite(textureFilepath, callback);
        else
            DownloadTexture(url, textureFilepath, callback);
    }

    private static void DownloadTexture(string url, string filePath, Action<Sprite> callback)
    {
        // alreadyInProgress is true when no download for this URL is pending yet. In that case a
        // new callback list is created and the coroutine started; otherwise the callback only
        // joins the existing list. For example, two requests for one URL before it finishes lead
        // to one download, and both callbacks receive the same sprite.
        bool alreadyInProgress = !downloadsInProgress.ContainsKey(url);

        if (alreadyInProgress)
            downloadsInProgress.Add(url, new List<Action<Sprite>>());

        downloadsInProgress[url].Add(callback);

        // Only the first request's filePath reaches the coroutine, so the bytes are written under
        // that name.
        if (alreadyInProgress)
            Invoker.I.DoCoroutine(cor_DownloadImage(url, filePath));
    }

    private static IEnumerator cor_DownloadImage(string url, string filePath)
    {
        // Yielding once before any work means completion, even for an empty URL, happens on a
        // later resumption of the coroutine rather than in its first step.
        yield return null;

        if (!String.IsNullOrEmpty(url))
        {
            // A URL such as {serverUrl}sales/a.png becomes the backend link followed by
            // sales/a.png. If the config's backend link is empty, the token is simply removed.
            string downloadUrl = url.Replace(IMAGE_URL_SERVER_TOKEN, PlatformSpecificFactory.CreateConfig().GetBackendLink());

            Debug.Log(downloadUrl);

            WWW www = new WWW(downloadUrl);

            // Polls once per frame until the WWW request reports done.
            while (!www.isDone)
                yield return null;

            // A null error counts as success and passes the downloaded bytes on.
            if (www.error == null)
                ImageDownloadFinished(url, filePath, www.bytes);
            else
            {
                // On failure the queued callbacks get a null sprite and the URL leaves
                // downloadsInProgress, so a later request starts a new download.
                ImageDownloadFinished(url, filePath, null);
                Debug.LogError("Can't get image " + downloadUrl + ", " + www.error);
            }
        }
        else
        {
            // An empty or null URL is handled like a failed download, so its waiting callbacks
            // still get called, with null.
            ImageDownloadFinished(url, filePath, null);
        }
    }

    private static void ImageDownloadFinished(string url, string filepath, byte[] bytes)
    {
        // The bytes go to disk before the sprite is built, so later requests for this file name
        // skip the network.
        if (bytes != null) {
            File.WriteAllBytes(filepath, bytes);

            // CreateSprite calls back synchronously, so the waiting list is emptied within this
            // call.
            CreateSprite(bytes, delegate (Sprite sprite) {
                if (downloadsInProgress.ContainsKey(url))
                {
                    var callbacks = downloadsInProgress[url];
                    // Callbacks are taken from the front one at a time, so each runs once, in
                    // request order.
                    while (callbacks.Count != 0)
                    {
                        callbacks[0].Invoke(sprite);
                        callbacks.RemoveAt(0);
                    }

                    // Removing the key lets a later request for this URL be handled from scratch;
                    // GetTexture will normally find the cached file first.
                    downloadsInProgress.Remove(url);
                }
            });
        }
        else if (downloadsInProgress.ContainsKey(url))
        {
            var callbacks = downloadsInProgress[url];
            // The key is removed before the callbacks run, so a callback that asks for the same
            // URL again starts a new download instead of joining this finished list.
            downloadsInProgress.Remove(url);
            foreach (var pending in callbacks)
                pending.Invoke(null);
        }
    }

    private static void CreateSprite(byte[] bytes, Action<Sprite> callback)
    {
        // The 2x2 size is only a starting point; LoadImage resizes the texture to the decoded
        // image.
        Texture2D texture2D = new Texture2D(2, 2);
        // Passing false keeps the texture readable after loading; Apply then uploads the pixels.
        texture2D.LoadImage(bytes, false);
        texture2D.Apply();
        
        // Pivot (0.5, 0.5) puts the sprite's origin at the texture centre.
        Sprite sprite = UnityExtensions.ToSprite(texture2D, Vector2.one * 0.5f);
        // The callback runs before CreateSprite returns; there is no deferred step.
        callback(sprite);
    }

    private static void CreateSprite(string filePath, Action<Sprite> callback)
    {
        // Reads the whole cached file synchronously before decoding it.
        byte[] bytes = File.ReadAllBytes(filePath);
        CreateSprite(bytes, callback);
    }

    /// <summary>
    /// Builds a fixed SalesContainer of nine sales with pack numbers 14 to 22 and returns it as
    /// compact JSON. Every URL and file name is empty, so TryGetImages on this data ends with null
    /// icons and skips images.
    /// </summary>
    public static string TEMP()
    {
        SalesContainer result = new SalesContainer();

        // 14
        result.items = new SaleInfo[9];

        result.items[0] = new SaleInfo();
        result.items[0].packNum = 14;
        result.items[0].saleId = "sale_14";
        // The items differ only in their ids, savePercent, duration and reward amounts; each
        // productId is gold_pack_ followed by the pack number.
        result.items[0].productId = "gold_pack_14";
        result.items[0].savePercent = "49";
        result.items[0].duration = 0;

        result.items[0].goldAmount = 0;
        result.items[0].lollipopAmount = 25;
        result.items[0].lollipopXAmount = 0;
        result.items[0].universalBombAmount = 0;
        result.items[0].colorBombAmount = 0;

        result.items[0].nameKey = "sales.name_14";
        result.items[0].descriptionKey = "sales.description_14";
        result.items[0].widgetKey = "sales.widget_14";

        result.items[0].iconUrl = String.Empty;
        result.items[0].iconFileName = String.Empty;
        result.items[0].imageUrl = String.Empty;
        result.items[0].imageFileName = String.Empty;

        // 15
        result.items[1] = new SaleInfo();
        result.items[1].packNum = 15;
        result.items[1].saleId = "sale_15";
        result.items[1].productId = "gold_pack_15";
        result.items[1].savePercent = "20";
        result.items[1].duration = 0;

        result.items[1].goldAmount = 0;
        result.items[1].lollipopAmount = 0;
        result.items[1].lollipopXAmount = 0;
        result.items[1].universalBombAmount = 10;
        result.items[1].colorBombAmount = 0;

        result.items[1].nameKey = "sales.name_15";
        result.items[1].descriptionKey = "sales.description_15";
        result.items[1].widgetKey = "sales.widget_15";

        result.items[1].iconUrl = String.Empty;
        result.items[1].iconFileName = String.Empty;
        result.items[1].imageUrl = String.Empty;
        result.items[1].imageFileName = String.Empty;

        // 16
        result.items[2] = new SaleInfo();
        result.items[2].packNum = 16;
        result.items[2].saleId = "sale_16";
        result.items[2].productId = "gold_pack_16";
        result.items[2].savePercent = "23";
        result.items[2].duration = 0;

        result.items[2].goldAmount = 0;
        result.items[2].lollipopAmount = 0;
        result.items[2].lollipopXAmount = 5;
        result.items[2].universalBombAmount = 0;
        result.items[2].colorBombAmount = 0;

        result.items[2].nameKey = "sales.name_16";
        result.items[2].descriptionKey = "sales.description_16";
        result.items[2].widgetKey = "sales.widget_16";

        result.items[2].iconUrl = String.Empty;
        result.items[2].iconFileName = String.Empty;
        result.items[2].imageUrl = String.Empty;
        result.items[2].imageFileName = String.Empty;

        // 17
        result.items[3] = new SaleInfo();
        result.items[3].packNum = 17;
        result.items[3].saleId = "sale_17";
        result.items[3].productId = "gold_pack_17";
        result.items[3].savePercent = "49";
        result.items[3].duration = 0;

        result.items[3].goldAmount = 400;
        result.items[3].lollipopAmount = 0;
        result.items[3].lollipopXAmount = 0;
        result.items[3].universalBombAmount = 0;
        result.items[3].colorBombAmount = 0;

        result.items[3].nameKey = "sales.name_17";
        result.items[3].descriptionKey = "sales.description_17";
        result.items[3].widgetKey = "sales.widget_17";

        result.items[3].iconUrl = String.Empty;
        result.items[3].iconFileName = String.Empty;
        result.items[3].imageUrl = String.Empty;
        result.items[3].imageFileName = String.Empty;

        // 18
        result.items[4] = new SaleInfo();
        result.items[4].packNum = 18;
        result.items[4].saleId = "sale_18";
        result.items[4].productId = "gold_pack_18";
        result.items[4].savePercent = "33";
        result.items[4].duration = 0;

        result.items[4].goldAmount = 150;
        result.items[4].lollipopAmount = 0;
        result.items[4].lollipopXAmount = 0;
        result.items[4].universalBombAmount = 0;
        result.items[4].colorBombAmount = 0;

        result.items[4].nameKey = "sales.name_18";
        result.items[4].descriptionKey = "sales.description_18";
        result.items[4].widgetKey = "sales.widget_18";

        result.items[4].iconUrl = String.Empty;
        result.items[4].iconFileName = String.Empty;
        result.items[4].imageUrl = String.Empty;
        result.items[4].imageFileName = String.Empty;

        // 19
        result.items[5] = new SaleInfo();
        result.items[5].packNum = 19;
        result.items[5].saleId = "sale_19";
        result.items[5].productId = "gold_pack_19";
        result.items[5].savePercent = "19";
        result.items[5].duration = 0;

        result.items[5].goldAmount = 50;
        result.items[5].lollipopAmount = 0;
        result.items[5].lollipopXAmount = 0;
        result.items[5].universalBombAmount = 0;
        result.items[5].colorBombAmount = 0;

        result.items[5].nameKey = "sales.name_19";
        result.items[5].descriptionKey = "sales.description_19";
        result.items[5].widgetKey = "sales.widget_19";

        result.items[5].iconUrl = String.Empty;
        result.items[5].iconFileName = String.Empty;
        result.items[5].imageUrl = String.Empty;
        result.items[5].imageFileName = String.Empty;

        // 20
        result.items[6] = new SaleInfo();
        result.items[6].packNum = 20;
        result.items[6].saleId = "sale_20";
        result.items[6].productId = "gold_pack_20";
        result.items[6].savePercent = "36";
        result.items[6].duration = 0;

        result.items[6].goldAmount = 0;
        result.items[6].lollipopAmount = 5;
        result.items[6].lollipopXAmount = 5;
        result.items[6].universalBombAmount = 5;
        result.items[6].colorBombAmount = 5;

        result.items[6].nameKey = "sales.name_20";
        result.items[6].descriptionKey = "sales.description_20";
        result.items[6].widgetKey = "sales.widget_20";

        result.items[6].iconUrl = String.Empty;
        result.items[6].iconFileName = String.Empty;
        result.items[6].imageUrl = String.Empty;
        result.items[6].imageFileName = String.Empty;

        // 21
        result.items[7] = new SaleInfo();
        result.items[7].packNum = 21;
        result.items[7].saleId = "sale_21";
        result.items[7].productId = "gold_pack_21";
        result.items[7].savePercent = "65";
        result.items[7].duration = 0;

        result.items[7].goldAmount = 50;
        result.items[7].lollipopAmount = 0;
        result.items[7].lollipopXAmount = 5;
        result.items[7].universalBombAmount = 0;
        result.items[7].colorBombAmount = 0;

        result.items[7].nameKey = "sales.name_21";
        result.items[7].descriptionKey = "sales.description_21";
        result.items[7].widgetKey = "sales.widget_21";

        result.items[7].iconUrl = String.Empty;
        result.items[7].iconFileName = String.Empty;
        result.items[7].imageUrl = String.Empty;
        result.items[7].imageFileName = String.Empty;

        // 22
        result.items[8] = new SaleInfo();
        result.items[8].packNum = 22;
        result.items[8].saleId = "sale_22";
        result.items[8].productId = "gold_pack_22";
        result.items[8].savePercent = "43";
        // 2 * 24 * 60 = 2880. Every other sale here has duration 0.
        result.items[8].duration = 2 * 24 * 60;

        result.items[8].goldAmount = 50;
        result.items[8].lollipopAmount = 0;
        result.items[8].lollipopXAmount = 3;
        result.items[8].universalBombAmount = 3;
        result.items[8].colorBombAmount = 3;

        result.items[8].nameKey = "sales.name_22";
        result.items[8].descriptionKey = "sales.description_22";
        result.items[8].widgetKey = "sales.widget_22";

        result.items[8].iconUrl = String.Empty;
        result.items[8].iconFileName = String.Empty;
        result.items[8].imageUrl = String.Empty;
        result.items[8].imageFileName = String.Empty;

        // Swapping double quotes for single ones changes only this log line; the returned JSON
        // keeps standard double quotes.
        Debug.Log(JsonUtility.ToJson(result).Replace("\"", "'"));
        Debug.Log(JsonUtility.ToJson(result, true));

        return JsonUtility.ToJson(result);
    }
}
