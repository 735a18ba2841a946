/// <summary>
/// A message sent to friends through the backend (SendMessages): its mail type name, the
/// recipients' social ids and a comment (the world for a blocker help request).
/// </summary>
public class MailRequestItem
{
    public string Type { get; set; }
    public string[] RecipientIds { get; set; }
    public string Comment { get; set; }
}
