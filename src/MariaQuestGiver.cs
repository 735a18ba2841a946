/*
 * Switches the girl quest giver's skin to match the world it is attached to; each skin object is
 * active only when its key equals the chosen state.
 */
using System;
using UnityEngine;

public class MariaQuestGiver : QuestGiver
{
    public enum MariaState
    {
        Normal = 0,
        Snow = 1
    }

    [Serializable]
    public class MariaSkins : SerializableDictionary<MariaState, GameObject> {}

    [SerializeField]
    private MariaSkins _skins;

    /// <summary>
    /// Tags the girl quest giver with the world's prefab postfix and picks Snow for postfix 2,
    /// Normal otherwise.
    /// </summary>
    public void AttachToWorld(MapSceneWorld world)
    {
        QuestGiversProvider.I.GirlQuestGiver.tag =
            "World_" + world.WorldPrefabPostfix;
        QuestGiversProvider.I.GirlQuestGiver.SetViewState(
                    world.WorldPrefabPostfix == 2
                        ? MariaState.Snow
                        : MariaState.Normal);
    }

    private void SetViewState(MariaState state)
    {
        foreach (var key in _skins.Keys)
        {
            _skins[key].SetActive(key == state);
        }
    }
}
