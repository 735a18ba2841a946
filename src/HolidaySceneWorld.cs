/*
 * Holiday map world that exposes its quest giver to HolidayMapManager: state changes go through
 * Init, and activation goes through MoveYourBody.
 */
using UnityEngine;

public class HolidaySceneWorld : SceneWorld
{
    public QuestGiver   WorldQuestGiver;
    
    public float QuestGiverPosition { get { return WorldQuestGiver.GetPosition(); } }
    public bool IsQuestGiverInProgress { get { return WorldQuestGiver.IsInProcess; } }
    
    public void SetQuestGiverState(QuestState state)
    {
        WorldQuestGiver.Init(state);
    }

    public void ActivateQuestGiver()
    {
        WorldQuestGiver.MoveYourBody();
    }
}
