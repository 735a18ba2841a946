// Stand-in for TextMesh Pro's SpriteInfo (no renderer here): the element type of the game's SpriteAsset list; no member of it is used.
using System;

namespace TMPro
{
    [Serializable]
    public class SpriteInfo
    {
    }
}
