/*
 * Asset that holds a sprite sheet texture, its material and a list of sprite entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class SpriteAsset : ScriptableObject
    {
        public Texture spriteSheet;
        public Material material;

        public List<SpriteInfo> spriteInfoList;
        List<Sprite> m_sprites;

        void OnEnable()
        {
        }

        public void AddSprites(string path)
        {

        }

        void OnValidate()
        {
            // When an inspector edit validates this asset, a property-changed event is raised with
            // this asset.
            TMPro_EventManager.ON_SPRITE_ASSET_PROPERTY_CHANGED(true, this);
        }
    }
}
