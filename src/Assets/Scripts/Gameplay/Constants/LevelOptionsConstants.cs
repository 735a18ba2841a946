/*
 * Holds the string keys that name level option parameters: moves count, item types count, water
 * level, version, the three star thresholds and timer bomb info.
 */
namespace Assets.Scripts.Gameplay.Constants
{
	public class LevelOptionsConstants
	{
		public const string MovesCountParameterName = "MovesCount";
		public const string ItemTypesCountParameterName = "ItemTypesCount";
		public const string WaterLevelParameterName = "WaterLevel";
		public const string VersionParameterName = "Version";
		public const string FirstStarLevelParameterName = "FirstStarLevel";
		public const string SecondStarLevelParameterName = "SecondStarLevel";
		public const string ThirdStarLevelParameterName = "ThirdStarLevel";
		public const string TimerBombsInfoParameterName = "TimerBombsInfo";
	}
}
