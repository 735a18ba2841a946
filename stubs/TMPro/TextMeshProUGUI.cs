// Stand-in for TextMesh Pro's TextMeshProUGUI (no renderer here): a text on a UI canvas; all its state is in TMP_Text.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
