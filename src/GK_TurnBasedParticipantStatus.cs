/// <summary>
/// Participant status codes from Unknown 0 to Done 5.
/// </summary>
public enum GK_TurnBasedParticipantStatus
{
    Unknown = 0,
    Invited = 1,
    Declined = 2,
    Matching = 3,
    Active = 4,
    Done = 5
}
