/*
 * Shows, on the effect's sprite renderer, the sprite stored under the given item type's name in a
 * serialized list of name-sprite pairs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
    public class UniversalBombDependant : BaseEffect
    {
        [SerializeField] private List<NamedSprite> sprites;
        [SerializeField] private SpriteRenderer item;

        public void Init(ItemType itemType)
        {
            // Each ItemType passed in needs an entry whose name equals its ToString() value.
            // Otherwise FirstOrDefault yields null before .sprite is read.
            Sprite sprite = sprites.FirstOrDefault(a => a.name == itemType.ToString()).sprite;
            item.sprite = sprite;
        }
        /// <summary>
        /// Marked serializable so the name-sprite pairs can be set in the Inspector.
        /// </summary>
        [global::System.Serializable] class NamedSprite
        {
            public string name;
            public Sprite sprite;
        }
    }
}
