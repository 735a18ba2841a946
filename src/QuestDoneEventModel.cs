/// <summary>
/// Builds the quest done analytics event from a quest id, difficulty type, completion flag and the
/// level tries made before completion, storing the strings as attributes and the numbers as
/// metrics.
/// </summary>
public class QuestDoneEventModel : AnalyticsEventModel
{
	[SerializableInBuild]
	public string QuestId;
	[SerializableInBuild]
	public string QuestDifficultyType;
	[SerializableInBuild]
	public int QuestIsDone;

	[SerializableInBuild]
	public int LevelsTriesCountBeforeQuestDone;

	public QuestDoneEventModel ( string questId, string questDifficultyType, bool questIsDone, int levelsTriesCountBeforeQuestDone )
	{
		// Must run before the QuestIsDone metric call, which passes this field back as its value;
		// true becomes 1 and false 0.
		QuestIsDone = questIsDone ? 1 : 0;

		EventName = AnalyticsEventName.quest_done;

		SetAttribute( ref QuestId, AnalyticsEventModelParameterName.QuestId, questId );
		SetAttribute( ref QuestDifficultyType, AnalyticsEventModelParameterName.QuestDifficultyType, questDifficultyType );
		SetMetric( ref QuestIsDone, AnalyticsEventModelParameterName.QuestIsDone, QuestIsDone );

		SetMetric( ref LevelsTriesCountBeforeQuestDone, AnalyticsEventModelParameterName.LevelsTriesCountBeforeQuestDone, levelsTriesCountBeforeQuestDone );
	}
}
