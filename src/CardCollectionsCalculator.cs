/*
 * Runs an offline simulation of card collection progress from a Unity form. Awake fills the input
 * fields from CardCollectionsConfig. The public Calculate writes the edited tuning values back
 * into that config and validates the world and star inputs. It then replays many simulated
 * players, each of which earns level rewards through CardCollectionsRewarder into local
 * collections. After each world a player gathers whatever it can, and it stops at the first world
 * whose collection was never gathered. Per-collection totals build up in WorldInfo records and are
 * printed as one line per collection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// DO NOT USE INSIDE GAME !!!
/// </summary>
public class CardCollectionsCalculator : MonoBehaviour
{
    /// <summary>
    /// Holds totals for one collection slot across all tries. Slot 0 is the starting collection and
    /// slots from 1 onward are worlds.
    /// </summary>
    class WorldInfo
    {
        /// <summary>
        /// This is the sum of gather counts over every try, including tries that stopped at this
        /// world.
        /// </summary>
        public float GatheredTimes;
        /// <summary>
        /// Counts the tries that stopped at this world. It is a float so the division in
        /// Description is fractional.
        /// </summary>
        public float LoseFactor;
        public int Index;
        /// <summary>
        /// Counts the tries that gathered this world's collection at least once. It is never
        /// incremented for slot 0.
        /// </summary>
        public int PlayersWon;
        public string Description(int totalCount)
        {
            // Produces "index|average gathers per winner|percent stopped", e.g. LoseFactor 25 over
            // 100 tries prints 25.00 as the last field.
            var factor = LoseFactor / totalCount;
            // Slot 0 has no win count of its own, so every try is counted as a win for it. This
            // overwrites the field on each call.
            if (Index == 0) PlayersWon = totalCount;
            // With no winners the average is written as 0 instead of dividing by zero.
            return Index + "|" + (PlayersWon.Equals(0) ? "0" : (GatheredTimes / PlayersWon).ToString("F")) + "|" + (
                    factor*100).ToString("F");
        }
    }
    

    const int LEVELS_PER_WORLD = 30;
    const int MAX_STARS_COUNT = 3;

    [SerializeField] private InputField cardCollectionElementsPerCollectionCountInputField;
    [SerializeField] private InputField cardCollectionElementsAdjustPerCollectionInputField;
    [SerializeField] private InputField cardCollectionElementsCountPerChestInputField;
    [SerializeField] private InputField cardCollectionElementsForCurrentWorldFactorInputField;
    [SerializeField] private InputField worldsCountInputField;
    [SerializeField] private InputField starsCountsForWorldsInputField;
    [SerializeField] private InputField triesCountInputField;
    [SerializeField] private Text output;

    private WorldInfo[] resultWorldInfos;

    /// <summary>
    /// The form is prefilled from the config asset so a run starts from the current tuning. The
    /// world, star and tries fields get fixed defaults: three worlds at 40 stars each and 100
    /// tries.
    /// </summary>
    void Awake()
    {
        cardCollectionElementsAdjustPerCollectionInputField.text = SOSingleton<CardCollectionsConfig>.I.CardCollectionElementsCountToGatherAdjust.ToString();
        cardCollectionElementsPerCollectionCountInputField.text = SOSingleton<CardCollectionsConfig>.I.CardCollectionElementsCountToGather.ToString();
        cardCollectionElementsCountPerChestInputField.text = SOSingleton<CardCollectionsConfig>.I.CardCollectionRewardElementPerStar.ToString();
        cardCollectionElementsForCurrentWorldFactorInputField.text = SOSingleton<CardCollectionsConfig>.I.CardCollectionRewardElementsForTargetWorldFactor.ToString("##.###");
        worldsCountInputField.text = "3";
        starsCountsForWorldsInputField.text = "40, 40, 40";
        triesCountInputField.text = "100";
    }

    [UICallback] public void Calculate()
    {
        // UpdateConfig writes into the shared config before any other input is checked, so a later
        // validation failure still leaves the new config values in place.
        if (!UpdateConfig()) return;

        int worldsCount;
        if (!ConvertValueFromInputFieldToInt(worldsCountInputField, out worldsCount))
        {
            PrintToOutput("Wrong worlds count : " + worldsCountInputField.text);
            return;
        }

        // int.TryParse accepts the spaces around each value, so "40, 40, 40" parses. The number of
        // values must equal the world count.
        string[] starsCountByWorldStrings = starsCountsForWorldsInputField.text.Split(',');
        if (starsCountByWorldStrings.Length != worldsCount)
        {
            PrintToOutput("Wrong stars count for worlds string. String should contains " + worldsCount + " values, devided by coma");
            return;
        }
        int[] starsCountForWorlds = new int[worldsCount];
        for (int i = 0; i < worldsCount; i++)
        {
            int starsCount;
            if (!int.TryParse(starsCountByWorldStrings[i], out starsCount))
            {
                PrintToOutput("Wrongs stars value : " + starsCountByWorldStrings[i]);
                return;
            }
            // Each world's stars must lie between 30 (one per level) and 90 (three per level).
            if (starsCount < LEVELS_PER_WORLD)
            {
                PrintToOutput("Wrong stars value : " + starsCount + ". Stars amount should be greater or equales to " + LEVELS_PER_WORLD);
                return;
            }
            if (starsCount > 90)
            {
                PrintToOutput("Wrong stars value : " + starsCount + ". Stars amount should be lower or equales to " + LEVELS_PER_WORLD * MAX_STARS_COUNT);
                return;
            }
            starsCountForWorlds[i] = starsCount;
        }

        int triesCount;
        if (!ConvertValueFromInputFieldToInt(triesCountInputField, out triesCount))
        {
            PrintToOutput("Wrong tries count value : " + triesCountInputField.text);
            return;
        }

        Calculate(triesCount, worldsCount, starsCountForWorlds);
    }

    private void Calculate(int triesCount, int worldsCount, int[] starsForWorlds)
    {
        // There is one slot more than the world count, because slot 0 holds the starting
        // collection and world i uses slot i.
        resultWorldInfos = new WorldInfo[worldsCount + 1];
        for (int i = 0; i < worldsCount + 1; i++)
        {
            resultWorldInfos[i] = new WorldInfo() {Index = i};
        }
        for (int t = 0; t < triesCount; t++)
        {
            // Fresh collections are built for every try, so tries are independent of each other
            // and of the player's own collections.
            var localCollections = new List<CardCollection>();
            localCollections.Add(new CardCollection()
            {
                Elements = new List<CardCollectionElement>(),
                GatheredTimes = 0,
                Type = CardCollectionType.Paris
            });
            for (int i = 1; i <= worldsCount; i++)
            {
                localCollections.Add(new CardCollection()
                {
                    Elements = new List<CardCollectionElement>(),
                    GatheredTimes = 0,
                    Type = (CardCollectionType)(i)
                });
                // This spreads the world's stars over its 30 levels round robin, e.g. 40 stars
                // give levels 0 to 9 two stars each and the rest one; 90 stars give three each.
                // Validation keeps the total between 30 and 90, so the loop always ends.
                int worldStarsCount = starsForWorlds[i - 1];
                int starsCountForLevelsInWorld = worldStarsCount;
                int[] starsCountForLevels = new int[LEVELS_PER_WORLD];
                int index = 0;
                while (starsCountForLevelsInWorld != 0)
                {
                    starsCountForLevels[index]++;
                    starsCountForLevelsInWorld--;
                    index++;
                    index %= LEVELS_PER_WORLD;
                }
                for (int j = 0; j < LEVELS_PER_WORLD; j++)
                {
                    int starsCountForLevel = starsCountForLevels[j];
                    // Each level is treated as a first completion (previous stars 0) targeting
                    // world i and its local collection, so levels with 2 or 3 stars may force a
                    // missing card.
                    CardCollectionRewards levelRewards = CardCollectionsRewarder.GetRewardsForLevelCompleted(0, starsCountForLevel, i, localCollections[i]);
                    foreach (var rewardElement in levelRewards)
                    {
                        // Rewards can belong to earlier worlds, so each one is routed to the local
                        // collection with the matching type.
                        localCollections.FirstOrDefault(x => x.Type == rewardElement.Type).AddCardCollectionElement(rewardElement.Element);
                    }
                }
                // After each world, every collection so far is gathered as many times as TryGather
                // allows, including older collections fed by earlier-world rewards.
                for (int s = 0; s <= i; s++)
                {
                    while (localCollections[s].TryGather())
                    {
                        
                    }
                    
                }
                // A try stops at the first world whose collection was never gathered. That world's
                // LoseFactor rises, and later worlds are not simulated for this try.
                bool canGatherParis = localCollections[i].GatheredTimes > 0;
                if (!canGatherParis) 
                {
                    resultWorldInfos[i].LoseFactor++;
                    break;
                }
                resultWorldInfos[i].PlayersWon++;
            }
            // After an early stop there are fewer collections than slots, so the bound on Count
            // keeps the index in range.
            for (int i = 0; i < worldsCount + 1 && i < localCollections.Count; i++)
            {
                resultWorldInfos[i].GatheredTimes += localCollections[i].GatheredTimes;
            }
        }
        
        PrintToOutput(string.Join("\n\r", resultWorldInfos.Select(x => x.Description(triesCount)).ToArray()));
    }

    /// <summary>
    /// Parses the four tuning fields in order and assigns each one to the config singleton as soon
    /// as it parses. The first bad value prints an error and returns false, and earlier assignments
    /// stay in place.
    /// </summary>
    private bool UpdateConfig()
    {
        int countToGatherAdjust;
        if (ConvertValueFromInputFieldToInt(cardCollectionElementsAdjustPerCollectionInputField, out countToGatherAdjust))
        {
            SOSingleton<CardCollectionsConfig>.I.CardCollectionElementsCountToGatherAdjust = countToGatherAdjust;
        }
        else
        {
            return false;
        }
        int countToGather;
        if (ConvertValueFromInputFieldToInt(cardCollectionElementsPerCollectionCountInputField, out countToGather))
        {
            SOSingleton<CardCollectionsConfig>.I.CardCollectionElementsCountToGather = countToGather;
        }
        else
        {
            return false;
        }
        int rewardPerStarCount;
        if (ConvertValueFromInputFieldToInt(cardCollectionElementsCountPerChestInputField, out rewardPerStarCount))
        {
            SOSingleton<CardCollectionsConfig>.I.CardCollectionRewardElementPerStar = rewardPerStarCount;
        }
        else
        {
            return false;
        }
        float currentWorldFactor;
        if (ConvertValueFromInputFieldToFloat(cardCollectionElementsForCurrentWorldFactorInputField, out currentWorldFactor))
        {
            SOSingleton<CardCollectionsConfig>.I.CardCollectionRewardElementsForTargetWorldFactor = currentWorldFactor;
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// On failure the raw text is reported. PrintToOutput replaces the output text, so only the
    /// last message stays visible.
    /// </summary>
    private bool ConvertValueFromInputFieldToInt(InputField inputField, out int value)
    {
        bool success = int.TryParse(inputField.text, out value);
        if (!success)
        {
            PrintToOutput("Wrong value : " + inputField.text);
        }
        return success;
    }

    private bool ConvertValueFromInputFieldToFloat(InputField inputField, out float value)
    {
        bool success = float.TryParse(inputField.text, out value);
        if (!success)
        {
            PrintToOutput("Wrong value : " + inputField.text);
        }
        return success;
    }

    private void PrintToOutput(string s)
    {
        output.text = s;
    }
}
