/// <summary>
/// Holds an IAsker and a flag for the quest givers friends tutorial.
/// </summary>
public class AskWindowParam
{
    public IAsker Asker;
    
    public bool AskQuestGiversFriendsTutorial;
}
