/// <summary>
/// Yes is 0 and No is 1, so an unset ISN_Bool reads as Yes.
/// </summary>
public enum ISN_Bool {
    Yes,
    No
}
