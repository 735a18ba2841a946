/// <summary>
/// Kinds of mail. LiveRequest is 0, the default, which MsgItem treats as a friend's mail.
/// </summary>
public enum MailType
{
    LiveRequest,
    ApprovedLiveRequest,
    VoluntaryLiveRequest,
    BlockerHelpRequest,
    ApprovedBlockerHelpRequest,
    System,
    SystemLoginFacebook,
    SystemInviteFriends,
    SystemGift
}
