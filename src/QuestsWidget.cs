/*
 * Lights an indicator when any quest is completed, rechecking on enable and after each
 * QuestClaimedEvent. If quests are disabled, the widget deactivates itself instead.
 */
using UnityEngine;

public class QuestsWidget : MonoBehaviour
{
	[SerializeField]
	private GameObject anyQuestCompletedIndicator;

	private void OnEnable()
	{
		if (!SSingleton<QuestsManager>.I.IsQuestsEnabled)
		{
			// Returns before subscribing, and removing a handler that was never added from a C#
			// event does nothing.
			base.gameObject.SetActive(value: false);
			return;
		}
		QuestsManager.QuestClaimedEvent += UpdateState;
		SSingleton<QuestsManager>.I.LoadQuests();
		UpdateState();
	}

	private void OnDisable()
	{
		QuestsManager.QuestClaimedEvent -= UpdateState;
	}

	private void UpdateState()
	{
		anyQuestCompletedIndicator.SetActive(SSingleton<QuestsManager>.I.AnyQuestCompleted());
	}
}
