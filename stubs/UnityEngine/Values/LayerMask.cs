// Stand-in for UnityEngine's LayerMask (no engine here): only Unity's built-in layer names are known, as there are no project settings.
namespace UnityEngine
{
    public struct LayerMask
    {
        // Returns the layer index of a name, or -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }
}
