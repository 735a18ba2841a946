// Stand-in for UnityEngine.UI's MaskableGraphic (no renderer here): the base of images and texts; the game uses none of its own members.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
