using System;

/// <summary>
/// The gift box table as DynamicVariables holds it: the boxes, their timing templates and their
/// reward sets, joined by id.
/// </summary>
[Serializable]
public class GiftBoxesContainer
{
    public GiftBoxInfo[] items;

    public GiftBoxTemplate[] templates;

    public GiftBoxRewardTemplate[] rewardTemplates;
}

/// <summary>
/// One gift box: from which level it shows, on which level it spawns, and its template ids.
/// </summary>
[Serializable]
public class GiftBoxInfo
{
    public string id;

    public int minLevelToShow;

    public int levelToSpawn;

    public string templateId;

    public string rewardTemplateId;
}

/// <summary>
/// Timing of a gift box in seconds (respawn, duration) or the number of tries it allows.
/// </summary>
[Serializable]
public class GiftBoxTemplate
{
    public string id;

    public int respawnTime;

    public int duration;

    public int triesCount;
}

/// <summary>
/// What a gift box gives.
/// </summary>
[Serializable]
public class GiftBoxRewardTemplate
{
    public string id;

    public int goldAmount;

    public int lollipopAmount;

    public int lollipopXAmount;

    public int universalBombAmount;

    public int colorBombAmount;

    public int unlimitedLivesSeconds;

    public int butterfliesAmount;
}
