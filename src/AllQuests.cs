using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every quest of the game, read once from Resources/Quests. The same objects are handed out on
/// every call, so progress written to them is seen by every holder.
/// </summary>
public static class AllQuests
{
    private const string QUESTS_FILE_PATH = "Quests";

    [Serializable]
    private class QuestsData
    {
        public List<Quest> Quests = new List<Quest>();
    }

    private static List<Quest> quests;

    public static List<Quest> Get()
    {
        if (quests == null)
        {
            TextAsset file = Resources.Load<TextAsset>(QUESTS_FILE_PATH);
            quests = JsonUtility.FromJson<QuestsData>(file.text).Quests;
        }
        return quests;
    }
}
