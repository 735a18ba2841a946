/// <summary>
/// Window params for asking friends.
/// </summary>
public class AskWindowParam
{
    public Asker Asker;
    
    public bool AskQuestGiversFriendsTutorial;
}
