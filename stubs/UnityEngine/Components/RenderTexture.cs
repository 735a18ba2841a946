// Stand-in for UnityEngine's RenderTexture (no GPU here): a texture a camera would draw into.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
    }
}
