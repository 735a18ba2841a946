// Stand-in for TextMesh Pro's TMP_StyleSheet asset (no renderer here): the game only holds a reference to one.
using UnityEngine;

namespace TMPro
{
    public class TMP_StyleSheet : ScriptableObject
    {
    }
}
