/// <summary>
/// Kinds of local notification; saved by name.
/// </summary>
public enum LocalNotificationType
{
    None,
    AllLivesRestored,
    ComeBack
}
