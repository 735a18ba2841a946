using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where and how each sprite drawn on a cell is placed: its back layers, its face layers, the board
/// border pieces around it, and the hint lines on its four sides. spriteInd is the index into the
/// cell's own sprite arrays (backSprites, faceSprites, bordersSprites).
/// </summary>
public static class CellSpritesInfo
{
    public class SpriteInfo
    {
        public int spriteInd;
        public int spriteGroup;
        public Vector3 pos = Vector3.zero;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 scale = Vector3.one;
        public int layer;
        public int orderInLayer;
        public string sortingLayerName = "Default";
    }

    public class SuggestionBorderInfo
    {
        public Vector3 pos;
        public Quaternion rotation;
    }

    private const float HALF = 0.5f;

    /// <summary>
    /// Backs of one group share a renderer: water, sponges, honey and ice each replace their own kind.
    /// </summary>
    public static readonly Dictionary<string, SpriteInfo> backsInfo = new Dictionary<string, SpriteInfo>
    {
        { "water", new SpriteInfo { spriteInd = 0, spriteGroup = 0, orderInLayer = 1 } },
        { "water1", new SpriteInfo { spriteInd = 1, spriteGroup = 1, orderInLayer = 2, pos = new Vector3(0f, HALF, 0f) } },
        { "ChocolateWhite_2", new SpriteInfo { spriteInd = 2, spriteGroup = 2, orderInLayer = 3 } },
        { "ChocolateWhite_1", new SpriteInfo { spriteInd = 3, spriteGroup = 2, orderInLayer = 3 } },
        { "ChocolateBlack", new SpriteInfo { spriteInd = 4, spriteGroup = 2, orderInLayer = 3 } },
        { "honey4", new SpriteInfo { spriteInd = 5, spriteGroup = 3, orderInLayer = 4 } },
        { "honey3", new SpriteInfo { spriteInd = 6, spriteGroup = 3, orderInLayer = 4 } },
        { "honey2", new SpriteInfo { spriteInd = 7, spriteGroup = 3, orderInLayer = 4 } },
        { "honey1", new SpriteInfo { spriteInd = 8, spriteGroup = 3, orderInLayer = 4 } },
        { "ice1", new SpriteInfo { spriteInd = 9, spriteGroup = 4, orderInLayer = 5 } },
        { "ice2", new SpriteInfo { spriteInd = 10, spriteGroup = 4, orderInLayer = 5 } },
        { "portalShadow", new SpriteInfo { spriteInd = 11, spriteGroup = 5, orderInLayer = 6 } },
    };

    public static readonly Dictionary<string, SpriteInfo> facesInfo = new Dictionary<string, SpriteInfo>
    {
        { "rock_4", new SpriteInfo { spriteInd = 0, orderInLayer = 20 } },
        { "rock_3", new SpriteInfo { spriteInd = 1, orderInLayer = 20 } },
        { "rock_2", new SpriteInfo { spriteInd = 2, orderInLayer = 20 } },
        { "rock_1", new SpriteInfo { spriteInd = 3, orderInLayer = 20 } },
        { "cage", new SpriteInfo { spriteInd = 4, orderInLayer = 20 } },
        { "portalRoot", new SpriteInfo { spriteInd = 5, orderInLayer = 21 } },
    };

    /// <summary>
    /// The tag after the kind names the corner (L/R then B/T); a straight piece adds its open side.
    /// The three border sprites are the outside corner, the inside corner and the straight edge,
    /// turned for each side.
    /// </summary>
    public static readonly Dictionary<string, SpriteInfo> bordersInfo = new Dictionary<string, SpriteInfo>
    {
        { "OutsideCorner_LB", Border(0, -1, -1, 0f) },
        { "OutsideCorner_LT", Border(0, -1, 1, -90f) },
        { "OutsideCorner_RT", Border(0, 1, 1, 180f) },
        { "OutsideCorner_RB", Border(0, 1, -1, 90f) },
        { "InsideCorner_LB", Border(1, -1, -1, 0f) },
        { "InsideCorner_LT", Border(1, -1, 1, -90f) },
        { "InsideCorner_RT", Border(1, 1, 1, 180f) },
        { "InsideCorner_RB", Border(1, 1, -1, 90f) },
        { "Straight_LBL", Border(2, -1, -1, 0f) },
        { "Straight_LTL", Border(2, -1, 1, 0f) },
        { "Straight_RBR", Border(2, 1, -1, 180f) },
        { "Straight_RTR", Border(2, 1, 1, 180f) },
        { "Straight_LBB", Border(2, -1, -1, 90f) },
        { "Straight_RBB", Border(2, 1, -1, 90f) },
        { "Straight_LTT", Border(2, -1, 1, -90f) },
        { "Straight_RTT", Border(2, 1, 1, -90f) },
    };

    /// <summary>
    /// Indexed by Cell.BorderPosEnum: Left, Right, Down, Up.
    /// </summary>
    public static readonly SuggestionBorderInfo[] suggestionBorderInfo =
    {
        new SuggestionBorderInfo { pos = new Vector3(-HALF, 0f, 0f), rotation = Quaternion.Euler(0f, 0f, 90f) },
        new SuggestionBorderInfo { pos = new Vector3(HALF, 0f, 0f), rotation = Quaternion.Euler(0f, 0f, 90f) },
        new SuggestionBorderInfo { pos = new Vector3(0f, -HALF, 0f), rotation = Quaternion.identity },
        new SuggestionBorderInfo { pos = new Vector3(0f, HALF, 0f), rotation = Quaternion.identity },
    };

    private static SpriteInfo Border(int spriteInd, int dx, int dy, float angle)
    {
        return new SpriteInfo
        {
            spriteInd = spriteInd,
            pos = new Vector3(dx * HALF * 0.5f, dy * HALF * 0.5f, 0f),
            rotation = Quaternion.Euler(0f, 0f, angle),
            orderInLayer = 10
        };
    }
}
