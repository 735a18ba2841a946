// The game's text interface. The game carried its own copy of TextMesh Pro (src/TMPro), whose text component
// implements it; it stands here beside the TMPro stand-in so that TMP_Text can implement it.
using TMPro;

/// <summary>
/// A text component whose text and font can be set without knowing its kind.
/// </summary>
public interface ITextable
{
    string text { get; set; }

    TextMeshProFont font { get; set; }
}
