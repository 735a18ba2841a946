/*
 * Shows a score number on the game GUI, coloured by item type through matching gradient and
 * outline colour tables.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Gameplay
{
    public class ScoreLabelEffect : BaseEffect
    {
        public TextMeshProUGUI textMesh;
        [SerializeField] VertexGradient[] colors;

        [SerializeField] Color32[] outlineColors;

        public void SetScore(float score, ItemType itemType)
        {
            if (itemType == ItemType.None)
                itemType = ItemType.Blue;

            transform.SetParent(SingleScript<SceneGuiGame>.Instance.transform);

            int color = (int)itemType;
                
            // The item type's number indexes both tables, so outlineColors needs at least as many
            // entries as colors. A type past the end deinitialises the label instead of showing
            // it.
            if (color < colors.Length)
            {
                textMesh.text = score.ToString();
                textMesh.colorGradient = colors[color];
                textMesh.fontMaterial.SetColor("_OutlineColor", outlineColors[color]);
            }
            else
            {
                Deinit();
            }
        }

        public override void Prewarm()
        {
            base.Prewarm();
            textMesh.fontMaterial.SetColor("_OutlineColor", outlineColors[0]);
        }
    }
}
