/// <summary>
/// Holds one mail message. IsSystemMessage treats three system types as system mail. Equality
/// compares the type, text, friend ID and message ID, and ignores isSeen.
/// </summary>
public class MailItem {
  
    public MailType MessageType;
    public string Message;
    public string friendID;
    public string messageID;
    public bool isSeen;

    public bool IsSystemMessage { get { return (MessageType == MailType.System || MessageType == MailType.SystemInviteFriends || MessageType == MailType.SystemLoginFacebook); } }


    public override bool Equals (object obj)
    {
        MailItem otherItem = (MailItem)obj;

        if (otherItem == null) {
            return false;
        }

        return ( otherItem.MessageType == MessageType
            && otherItem.Message == Message
            && otherItem.friendID == friendID 
            && otherItem.messageID == messageID);
    }
}
