// Stand-in for TextMesh Pro's TMPro_EventManager (no renderer here): tells listeners that a sprite asset changed.
using System;
using Object = UnityEngine.Object;

namespace TMPro
{
    public static class TMPro_EventManager
    {
        public static event Action<bool, Object> SPRITE_ASSET_PROPERTY_EVENT;

        public static void ON_SPRITE_ASSET_PROPERTY_CHANGED(bool isChanged, Object obj)
        {
            Action<bool, Object> handler = SPRITE_ASSET_PROPERTY_EVENT;
            if (handler != null)
            {
                handler(isChanged, obj);
            }
        }
    }
}
