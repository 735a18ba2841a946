/// <summary>
/// Six replies an invite recipient can give, Accepted first at 0.
/// </summary>
public enum GK_InviteRecipientResponse {
    Accepted,
    Declined,
    Failed,
    Incompatible,
    UnableToConnect,
    NoAnswer
}
