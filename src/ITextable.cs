using TMPro;

/// <summary>
/// A text component whose text and font can be set without knowing its kind.
/// </summary>
public interface ITextable
{
    string text { get; set; }

    TextMeshProFont font { get; set; }
}
