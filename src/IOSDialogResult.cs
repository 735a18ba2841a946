/// <summary>
/// Dialog outcomes on iOS, the same as AndroidDialogResult but without CLOSED.
/// </summary>
public enum IOSDialogResult {YES, NO, RATED, REMIND, DECLINED }
