/*
 * Serializable asset holding references to a font asset, a sprite asset and a style sheet.
 */
using UnityEngine;

namespace TMPro
{
    [System.Serializable]
    public class TMP_Settings : ScriptableObject
    {
        public TextMeshProFont fontAsset;
        public SpriteAsset spriteAsset;
        public TMP_StyleSheet styleSheet;
    }
}
