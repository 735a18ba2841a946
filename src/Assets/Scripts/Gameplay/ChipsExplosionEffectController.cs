/*
 * Tints an explosion effect by item colour. Init maps each coloured ItemType to an Inspector
 * colour and applies it to the circle sprite and to the start colour of every particle system.
 * None keeps the current colours, and any other value throws.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Gameplay {
    public class ChipsExplosionEffectController : BaseEffect {
        [SerializeField]
        private SpriteRenderer circle;

        [SerializeField]
        private Color blueExplosionColor;
        [SerializeField]
        private Color redExplosionColor;
        [SerializeField]
        private Color yellowExplosionColor;
        [SerializeField]
        private Color greenExplosionColor;
        [SerializeField]
        private Color pinkExplosionColor;
        [SerializeField]
        private Color orangeExplosionColor;
        [SerializeField]
        private Color seaExplosionColor;

        /// <summary>
        /// An overload next to BaseEffect.Init(float). It only sets colours and does not activate
        /// the effect or start its countdown.
        /// </summary>
        public void Init(ItemType itemType) {
            switch (itemType) {
                case ItemType.Blue: {
                    SetColor(blueExplosionColor);
                    break;
                }
                case ItemType.Red: {
                    SetColor(redExplosionColor);
                    break;
                }
                case ItemType.Yellow: {
                    SetColor(yellowExplosionColor);
                    break;
                }
                case ItemType.Green: {
                    SetColor(greenExplosionColor);
                    break;
                }
                case ItemType.Pink: {
                    SetColor(pinkExplosionColor);
                    break;
                }
                case ItemType.Orange: {
                    SetColor(orangeExplosionColor);
                    break;
                }
                case ItemType.Sea: {
                    SetColor(seaExplosionColor);
                    break;
                }
                // Leaves the colours from the previous use in place.
                case ItemType.None: {
                    break;
                }
                default:
                    // Any ItemType value not listed above throws ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException("itemType");
            }
        }

        private void SetColor(Color color) {
            circle.color = color;
            for (int i = 0; i < particles.Length; i++) {
                // The start colour applies to particles emitted from now on; existing particles
                // keep their colour.
                particles[i].startColor = color;
            }
        }
    }
}
