/*
 * Static helpers around the YarnHill info block stored in DynamicVariables.I.YarnHill: two checks
 * on the adventure type and block flags, two quest-giver show-offs that first place the camera,
 * sprite carry-over between blocks, image downloads and a deferred progress reset. Every method
 * reads the block through GetInfo at call time, so each sees whatever instance is stored then.
 * TryShowQuestGiverOnFirstOpen sets WorldWasOpened, which turns NeedQuestGiverFirstShowOff false.
 * TEMP builds a sample block and returns it as JSON.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public static class YarnHillInfoHelper
{
    /// <summary>
    /// Upper bound for the reset loop: levels 0 to 49 are reset, whatever the hill actually holds.
    /// </summary>
    const int MAX_LEVELS_COUNT = 50;
    /// <summary>
    /// Index of the level item the camera starts on before the claim show-off.
    /// </summary>
    const int QUESTGIVER_STANDS_AT_LEVEL = 9;

    const  string YARNHILL_TEXTURES_DIR = "YarnHillImages";

    
    public static void Init()
    {
        // Ничего не делаем.
    }


    /// <summary>
    /// May return null; the two TryShow methods dereference it unchecked, so they need a non-null
    /// block.
    /// </summary>
    public static YarnHillInfo GetInfo()
    {
        return DynamicVariables.I.YarnHill;
    }

    /// <summary>
    /// True only in the YarnHill adventure when a block exists whose WorldWasOpened is still false.
    /// </summary>
    public static bool NeedQuestGiverFirstShowOff()
    {
        return PlayerProfile.CurrentAdventureType == AdventureType.YarnHill 
            && GetInfo() != null 
            && GetInfo().WorldWasOpened == false;
    }

    /// <summary>
    /// Same adventure and null checks as above, keyed on IsLastLevelDone, which nothing here
    /// clears.
    /// </summary>
    public static bool NeedQuestGiverClaimShowOff()
    {
        return PlayerProfile.CurrentAdventureType == AdventureType.YarnHill
            && GetInfo() != null
            && GetInfo().IsLastLevelDone;
    }

    /// <summary>
    /// Camera goes to level item 0 and the first world's quest giver is set to New before its
    /// show-off starts; WorldWasOpened is set right after the show-off is started, not when the
    /// callback runs.
    /// </summary>
    public static void TryShowQuestGiverOnFirstOpen(Action callback)
    {
        CameraMover.I.InitPos(LevelItemsProvider.I.GetLevelItemLocal(0));
        QuestGiversProvider.I.GetQuestGiver(MapManager.CurrentMapScene.FirstWorld.WorldIndex)
            .Init(QuestState.New);
        QuestGiversProvider.I.QuestgiverShowOff(MapManager.CurrentMapScene.FirstWorld.WorldIndex,  callback, true, null, true);

        GetInfo().WorldWasOpened = true;
    }
    /// <summary>
    /// Same sequence as on first open, but from level item QUESTGIVER_STANDS_AT_LEVEL with the
    /// quest giver in the Past state; no flag is written, so every call replays it.
    /// </summary>
    public static void TryShowQuestGiverOnClaim(Action callback)
    {
        CameraMover.I.InitPos(LevelItemsProvider.I.GetLevelItemLocal(QUESTGIVER_STANDS_AT_LEVEL));
        QuestGiversProvider.I.GetQuestGiver(MapManager.CurrentMapScene.FirstWorld.WorldIndex).
            Init(QuestState.Past);
        QuestGiversProvider.I.QuestgiverShowOff(MapManager.CurrentMapScene.FirstWorld.WorldIndex,  callback, true, null, true);
    }

    /// <summary>
    /// Копирует картинки из заданного инфо-блока в инфо-блок yarn-hill в динамиках.
    /// Если нет подходящих подправленных изображений.
    /// Это нужно для того, чтобы внесенные коррективы сохранялись случае перезагрузки информации в фоне и т.п.
    /// </summary>
    /// <param name="copyFrom">Файл, их которого копируются изображения</param>
    public static void CopyImagesFrom(YarnHillInfo copyFrom)
    {
        YarnHillInfo yarnHill = GetInfo();
        // Any missing block, visual list or visual info ends the copy, so TryCopyImage never reads
        // through a null visualInfo.
        if (yarnHill == null || copyFrom == null 
            || yarnHill.possibleVisuals == null || copyFrom.possibleVisuals == null
            || yarnHill.visualInfo == null || copyFrom.visualInfo == null)
        {
            return;
        }

        // Each sprite moves over only when both blocks carry the same non-empty URL for it; a
        // changed URL keeps the current sprite.
        TryCopyImage(yarnHill.visualInfo.iconUrl, ref yarnHill.icon, copyFrom.visualInfo.iconUrl, copyFrom.icon);
        TryCopyImage(yarnHill.visualInfo.backToMainStoryIconUrl, ref yarnHill.backToMainStoryIcon, copyFrom.visualInfo.backToMainStoryIconUrl, copyFrom.backToMainStoryIcon);
        TryCopyImage(yarnHill.visualInfo.imageUrl, ref yarnHill.image, copyFrom.visualInfo.imageUrl, copyFrom.image);
    }
    /// <summary>
    /// The ref parameter writes straight into the target block's field; a null source sprite never
    /// overwrites it.
    /// </summary>
    private static void TryCopyImage(string toUrl, ref Sprite toSprite, string fromUrl, Sprite fromSprite)
    {
        if (!String.IsNullOrEmpty(toUrl) && !String.IsNullOrEmpty(fromUrl) && toUrl == fromUrl && fromSprite != null)
        {
            toSprite = fromSprite;
        }
    }


    public static void TryGetImages()
    {
        try
        {
            YarnHillInfo info = GetInfo();
            if (info == null || info.visualInfo == null)
                return;

            // Shared by all three downloads; it refreshes BonusEventsActivator only when isNull is
            // false.
            Action handleSpriteLoaded = delegate ()
            {
                if (!BonusEventsActivator.isNull)
                    BonusEventsActivator.I.UpdateYarnHillInfo();
            };

            // The lambdas capture the local info, so a sprite lands in the instance read here even
            // if GetInfo later returns another.
            ImagesDownloader.LoadImage(info.visualInfo.iconUrl, YARNHILL_TEXTURES_DIR, info.visualInfo.iconFileName,
                "Icon", sprite => { return ImagesDownloader.TrySetSprite(ref info.icon, sprite); }, handleSpriteLoaded, Log);

            ImagesDownloader.LoadImage(info.visualInfo.backToMainStoryIconUrl, YARNHILL_TEXTURES_DIR, info.visualInfo.backToMainStoryIconFileName,
                "BackToMainStoryIcon", sprite => { return ImagesDownloader.TrySetSprite(ref info.backToMainStoryIcon, sprite); }, handleSpriteLoaded, Log);

            ImagesDownloader.LoadImage(info.visualInfo.imageUrl, YARNHILL_TEXTURES_DIR, info.visualInfo.imageFileName,
                "Image", sprite => { return ImagesDownloader.TrySetSprite(ref info.image, sprite); }, handleSpriteLoaded, Log);
        }
        catch(Exception e)
        {
            // Exceptions from starting downloads go to Log rather than to the caller.
            Log("Catched: " + e.ToString());
        }
    }

    public static void ResetProgress()
    {
        // The reset work is handed to DeferredRun together with a condition on
        // PlayerProfile.IsInitDone, since it writes into the profile.
        DeferredRun.Run(
                delegate { return PlayerProfile.IsInitDone; },
                delegate ()
                {
                    // With MAX_LEVELS_COUNT 50 this is one Opened call for level 0 and 49 Closed
                    // calls for levels 1 to 49.
                    PlayerProfile.ResetLevel(0, AdventureType.YarnHill, LevelState.Opened);
                    for (int i = 1; i < MAX_LEVELS_COUNT; i++)
                    {
                        PlayerProfile.ResetLevel(i, AdventureType.YarnHill, LevelState.Closed);
                    }

                    // Only gift boxes whose AdventureType is YarnHill are set to Closed; boxes of
                    // other adventures keep their state.
                    GiftBoxesInfo.GetInfo().items.Where(a => a.AdventureType == AdventureType.YarnHill)
                    .Do(a => a.state = GiftBoxInfo.State.Closed);
                });
    }

    /// <summary>
    /// Empty body, so messages from TryGetImages are discarded.
    /// </summary>
    static void Log(string text) { }








    /// <summary>
    /// Builds a block with two visual variants, country codes ALL and BY, logs it twice and returns
    /// compact JSON.
    /// </summary>
    public static string TEMP()
    {
        // Для тестирования.
        YarnHillInfo yarnHillInfo = new YarnHillInfo();
        yarnHillInfo.hillId = "hill_01";
        yarnHillInfo.goldAmount = 1;
        yarnHillInfo.lollipopAmount = 2;
        yarnHillInfo.lollipopXAmount = 3;
        yarnHillInfo.universalBombAmount = 4;
        yarnHillInfo.colorBombAmount = 5;
        yarnHillInfo.unlimitedLivesSeconds = 0;
        yarnHillInfo.butterfliesAmount = 0;
        // These count seconds from DateTime.MinValue, not from the Unix epoch; the two dates lie 3
        // days, 259200 seconds, apart.
        yarnHillInfo.minDate_UTCSeconds = (long)(DateTime.UtcNow - DateTime.MinValue).TotalSeconds;
        yarnHillInfo.maxDate_UTCSeconds = (long)(DateTime.UtcNow.AddDays(3) - DateTime.MinValue).TotalSeconds;

        yarnHillInfo.possibleVisuals = new YarnHillInfo.VisualInfo[2];

        yarnHillInfo.possibleVisuals[0] = new YarnHillInfo.VisualInfo();
        yarnHillInfo.possibleVisuals[0].countryCode = "ALL";
        yarnHillInfo.possibleVisuals[0].nameKey = "sales.name_14";
        yarnHillInfo.possibleVisuals[0].descriptionKey = "bonus_world_window.desc";
        yarnHillInfo.possibleVisuals[0].descriptionKey_Reward = "bonus_world_window.desc_reward";
        yarnHillInfo.possibleVisuals[0].widgetKey = "sales.widget_14";
        yarnHillInfo.possibleVisuals[0].iconUrl = "{serverUrl}/api/Images/Get?name=discount.png";
        yarnHillInfo.possibleVisuals[0].iconFileName = "yarnHill";
        yarnHillInfo.possibleVisuals[0].imageUrl = string.Empty;
        yarnHillInfo.possibleVisuals[0].imageFileName = string.Empty;

        yarnHillInfo.possibleVisuals[1] = new YarnHillInfo.VisualInfo();
        yarnHillInfo.possibleVisuals[1].countryCode = "BY";
        yarnHillInfo.possibleVisuals[1].nameKey = "sales.name_22";
        yarnHillInfo.possibleVisuals[1].descriptionKey = "bonus_world_window.desc";
        yarnHillInfo.possibleVisuals[1].descriptionKey_Reward = "bonus_world_window.desc_reward";
        yarnHillInfo.possibleVisuals[1].widgetKey = "sales.widget_22";
        yarnHillInfo.possibleVisuals[1].iconUrl = "{serverUrl}/api/Images/Get?name=discount_4th_july.png";
        yarnHillInfo.possibleVisuals[1].iconFileName = "yarnHill_01_by";
        yarnHillInfo.possibleVisuals[1].imageUrl = string.Empty;
        yarnHillInfo.possibleVisuals[1].imageFileName = string.Empty;


        // Only this logged copy has its double quotes swapped for apostrophes; the returned JSON
        // keeps them.
        Debug.Log(JsonUtility.ToJson(yarnHillInfo).Replace("\"", "'"));

        Debug.Log(JsonUtility.ToJson(yarnHillInfo, prettyPrint: true));

        return JsonUtility.ToJson(yarnHillInfo);
    }
}
