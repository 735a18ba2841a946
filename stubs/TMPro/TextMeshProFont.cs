// Stand-in for TextMesh Pro's (old) TextMeshProFont asset (no renderer here): the game uses only its name.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProFont : ScriptableObject
    {
    }
}
