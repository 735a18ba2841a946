// Stand-in for UnityEngine's UIVertex (no engine here): one vertex of a UI mesh.
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;

        // A vertex at the origin, white, with zero UV: the starting point for building UI meshes.
        public static UIVertex simpleVert
        {
            get
            {
                UIVertex vertex = new UIVertex();
                vertex.position = Vector3.zero;
                vertex.color = new Color32(255, 255, 255, 255);
                vertex.uv0 = Vector2.zero;
                return vertex;
            }
        }
    }
}
