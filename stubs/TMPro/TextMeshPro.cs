// Stand-in for TextMesh Pro's TextMeshPro (no renderer here): a text placed in the world; all its state is in TMP_Text.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
