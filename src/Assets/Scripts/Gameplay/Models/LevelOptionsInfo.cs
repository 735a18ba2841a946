/*
 * Parses a level's options text, one Key:value entry per line, into typed settings. The private
 * constructor sets the defaults, and the public one chains to it before reading lines, so any key
 * that is absent keeps its default. MovesCount and ItemTypesExpectedCount default to zero, and
 * ItemTypes is left an empty list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Gameplay.Models
{
    public class LevelOptionsInfo
    {
        private const int DEFAULT_WATER_LEVEL = 0;
        private const int DEFAULT_VERSION = -1;
        private const int DEFAULT_FIRST_STAR_SCORE = 100;
        private const int DEFAULT_SECOND_STAR_SCORE = 200;
        private const int DEFAULT_THIRD_STAR_SCORE = 300;
        private LevelOptionsInfo()
        {
            ItemTypes = new List<ItemType>();
            WaterLevel = DEFAULT_WATER_LEVEL;
            Version = DEFAULT_VERSION;
            FirstStarScore = DEFAULT_FIRST_STAR_SCORE;
            SecondStarScore = DEFAULT_SECOND_STAR_SCORE;
            ThirdStarScore = DEFAULT_THIRD_STAR_SCORE;
            TimerBombInfo = null;
        }

        public LevelOptionsInfo(string description) : this()
        {
            // Lines are split on newline, trimmed and blank ones dropped, so carriage returns and
            // indentation never reach int.Parse.
            var strings = description
                .Split('\n')
                .Select(s => s.Trim().ToString())
                .Where(l => !string.IsNullOrEmpty(l));

            foreach (string line in strings)
            {
                // Each line is tested against every key with Contains, not a prefix match, and a
                // repeated key overwrites the earlier value. int.Parse throws when the text left
                // after removing the key is not an integer.
                if (line.Contains("MovesCount"))
                {
                    MovesCount = int.Parse(line.Replace("MovesCount:", string.Empty));
                }
                if (line.Contains("WaterLevel"))
                {
                    WaterLevel = int.Parse(line.Replace("WaterLevel:", string.Empty));
                }
                if (line.Contains("Version"))
                {
                    Version = int.Parse(line.Replace("Version:", string.Empty));
                }
                if (line.Contains("ItemTypesCount"))
                {
                    ItemTypesExpectedCount = int.Parse(line.Replace("ItemTypesCount:", string.Empty));
                }
                // Star thresholds replace their defaults only when positive. Example:
                // FirstStarLevel:0 keeps 100, while FirstStarLevel:150 sets 150.
                if (line.Contains("FirstStarLevel"))
                {
                    int tmpScore = int.Parse(line.Replace("FirstStarLevel:", string.Empty));
                    if (tmpScore > 0)
                        FirstStarScore = tmpScore;
                }
                if (line.Contains("SecondStarLevel"))
                {
                    int tmpScore = int.Parse(line.Replace("SecondStarLevel:", string.Empty));
                    if (tmpScore > 0)
                        SecondStarScore = tmpScore;
                }
                if (line.Contains("ThirdStarLevel"))
                {
                    int tmpScore = int.Parse(line.Replace("ThirdStarLevel:", string.Empty));
                    if (tmpScore > 0)
                        ThirdStarScore = tmpScore;
                }
                // The rest of the line after the key goes to TimerBombsInfo; without this line
                // TimerBombInfo stays null.
                if (line.Contains("TimerBombsInfo"))
                {
                    string innerData = line.Replace("TimerBombsInfo:", string.Empty);
                    TimerBombInfo = new TimerBombsInfo(innerData);
                }
            }
        }

        public int MovesCount { get; private set; }
        public int ItemTypesExpectedCount { get; private set; }
        public int WaterLevel { get; private set; }
        public int Version { get; private set; }
        public List<ItemType> ItemTypes { get; private set; }
        public int FirstStarScore { get; private set; }
        public int SecondStarScore { get; private set; }
        public int ThirdStarScore { get; private set; }
        public TimerBombsInfo TimerBombInfo { get; private set; }
    }
}
