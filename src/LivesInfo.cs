/// <summary>
/// The player's lives as posted to the backend (SaveLives): the count and when it was issued.
/// </summary>
public class LivesInfo
{
    public int Lives { get; set; }
    public string LivesIssueDate { get; set; }
}
