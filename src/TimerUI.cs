/*
 * Counts down from a start time to an end time in UTC and redraws the remaining time every frame.
 * The time is shown either as minutes:seconds or as the two largest units with localized suffixes,
 * and an optional progress bar is sized by the elapsed fraction. SetTimer loads the suffixes from
 * windowKey and starts the timer. Update then redraws until the time is up and calls the finish
 * action. If looped, it restarts with the same duration from now.
 */
using System;
using UnityEngine;

public class TimerUI : Script
{
  private const string DEFAULT_TEXT = "TIMER_UI_TIME_LEFT";
  [SerializeField]
  private bool isLooped;
  [SerializeField]
  private bool showAsDate;
  [SerializeField]
  private TMPro.TextMeshProUGUI timerText;
  [SerializeField]
  private TimerUI.TimerProgressBar progressBar;
  private Action timerEndAction;
  private DateTime startTime;
  private DateTime endTime;
  private string oldTimerText;
  private bool isActive;
  private string windowKey;
  private string secondsString;
  private string minutesString;
  private string hoursString;
  private string daysString;
  private string weeksString;
  private AudioClipName? tickSound;

  private double totalSeconds
  {
    get
    {
      // Full duration in seconds; timer below is the seconds elapsed since start, so remaining
      // time is their difference.
      return this.endTime.Subtract(this.startTime).TotalSeconds;
    }
  }

  private double timer
  {
    get
    {
      return DateTime.UtcNow.Subtract(this.startTime).TotalSeconds;
    }
  }

  private void Awake()
  {
    this.timerText.text = "TIMER_UI_TIME_LEFT";
    TMPro.TextMeshProFont forCurrentFontName = FontsForLocalizationProvider.I.GetByCurrentFontName(this.timerText.font.name);
    this.timerText.font = forCurrentFontName;
  }

  private void Update()
  {
    if (!this.isActive)
      return;
    if (this.timer > this.totalSeconds)
    {
      // Goes inactive before the finish action runs; a non-looped timer then stops redrawing,
      // keeping its last text.
      this.isActive = false;
      if (this.timerEndAction != null)
        this.timerEndAction();
      if (!this.isLooped)
        return;
      // Restarts with the same length, key and action, with the start moved to now.
      this.SetTimer(this.totalSeconds, 0.0, this.windowKey, this.timerEndAction);
    }
    this.UpdateText();
    this.UpdateProgressBar();
  }

  public void SetTimer(DateTime start, DateTime end, string windowKey, Action onFinish = null)
  {
    this.startTime = start;
    this.endTime = end;
    this.timerEndAction = onFinish;
    this.windowKey = windowKey;
    // Each suffix key is windowKey plus a unit name, so a prefix "shop." reads "shop.sec".
    this.secondsString = Localization.Value(windowKey + "sec", true);
    this.minutesString = Localization.Value(windowKey + "min", true);
    this.hoursString = Localization.Value(windowKey + "hours", true);
    this.daysString = Localization.Value(windowKey + "days", true);
    this.weeksString = Localization.Value(windowKey + "weeks", true);
    this.oldTimerText = string.Empty;
    this.SetActive(true);
    this.UpdateText();
    this.UpdateProgressBar();
  }

  public void SetTimer(double durationInSeconds, double secondsGone, string windowKey, Action onFinish = null)
  {
    // Start is now minus secondsGone and end is start plus the duration, so duration 600 with
    // secondsGone 120 leaves 480 seconds.
    DateTime now = DateTime.UtcNow;
    now = now.AddSeconds(-secondsGone);
    DateTime end = now.AddSeconds(durationInSeconds);
    this.SetTimer(now, end, windowKey, onFinish);
  }

  public void SetTickSound(AudioClipName clipName)
  {
    this.tickSound = new AudioClipName?(clipName);
  }

  public void TurnOff()
  {
    this.SetActive(false);
  }

  private void SetActive(bool value)
  {
    this.isActive = value;
  }

  private void UpdateText()
  {
    this.timerText.text = !this.showAsDate ? this.GetLeftTimeAsTime() : this.GetLeftTimeAsDate();
    // The tick plays only when the text changed and an earlier text exists, so the first display
    // after SetTimer, which empties oldTimerText, is silent.
    if (!this.tickSound.HasValue || this.oldTimerText.Equals(this.timerText.text))
      return;
    if (!string.IsNullOrEmpty(this.oldTimerText))
      SoundController.PlaySound(this.tickSound.Value);
    this.oldTimerText = this.timerText.text;
  }

  private void UpdateProgressBar()
  {
    if (!this.progressBar.Available)
      return;
    // Elapsed fraction: 120 of 600 seconds gives 0.2, and SetProgress clamps it to 0..1.
    this.progressBar.SetProgress((float) (this.timer / this.totalSeconds));
  }

  private string GetLeftTimeAsDate()
  {
    double num1 = this.totalSeconds - this.timer;
    if (num1 < 0.0)
      return "0" + this.secondsString;
    TimeSpan timeSpan = TimeSpan.FromSeconds(num1);
    // More than 7 days shows weeks and leftover days, so 17 days becomes 2 weeks 3 days; exactly 7
    // days falls through to days and hours.
    if (timeSpan.TotalDays > 7.0)
      return this.GetFormattedTimeString(timeSpan.Days / 7, this.weeksString, timeSpan.Days % 7, this.daysString);
    // Otherwise it shows the largest nonzero unit with the next one, such as 1 day 2 hours or 4
    // minutes 9 seconds, or seconds alone under a minute.
    return timeSpan.Days > 0 ? this.GetFormattedTimeString(timeSpan.Days, this.daysString, timeSpan.Hours, this.hoursString) : (timeSpan.Hours > 0 ? this.GetFormattedTimeString(timeSpan.Hours, this.hoursString, timeSpan.Minutes, this.minutesString) : (timeSpan.Minutes > 0 ? this.GetFormattedTimeString(timeSpan.Minutes, this.minutesString, timeSpan.Seconds, this.secondsString) : string.Format("{0}{1}", timeSpan.Seconds, this.secondsString)));
  }

  private string GetLeftTimeAsTime()
  {
    double num = this.totalSeconds - this.timer;
    // Minutes are not capped at 60, so 3725 seconds shows 62:05; after the end it shows 0:0.
    return num < 0.0 ? "0:0" : string.Format("{0:D2}:{1:D2}", (int) num / 60, (int) num % 60);
  }

  private string GetFormattedTimeString(int firstTimeValue, string firstFormatString, int secondTimeValue, string secondFormatString)
  {
    return string.Format("{0}{1} {2}{3}", firstTimeValue, firstFormatString, secondTimeValue, secondFormatString);
  }

  [Serializable]
  private class TimerProgressBar
  {
    [SerializeField]
    private RectTransform progressBody;
    [SerializeField]
    private float progressWidth;

    public bool Available
    {
      get
      {
        return this.progressBody != null;
      }
    }

    public void SetProgress(float fillRate)
    {
      fillRate = Mathf.Clamp(fillRate, 0.0f, 1f);
      // Width is progressWidth scaled by the fill, so a width of 200 at 0.25 gives 50.
      this.progressBody.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.progressWidth * fillRate);
    }
  }
}
