/*
 * Pooled effect that holds an ItemVisual reference for other code to set or read.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay {
    public class ColorBombCapsEffect : BaseEffect {
        public ItemVisual itemVisual;
    }
}
