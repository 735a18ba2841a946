/// <summary>
/// Picker modes numbered from 1, Time up to CountdownTimer at 4.
/// </summary>
public enum IOSDateTimePickerMode {
    Time = 1,
    Date,
    DateAndTime,
    CountdownTimer
}
