/// <summary>
/// Empty subclass of Pushwoosh; all its behavior is inherited.
/// </summary>
public class PushNotificationsWindows : Pushwoosh {}
