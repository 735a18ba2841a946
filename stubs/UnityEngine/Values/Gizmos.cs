// Stand-in for UnityEngine's Gizmos: gizmos are drawn only in the editor's scene view, which does not exist here; the colour is kept, the draw calls show nothing.
namespace UnityEngine
{
    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            // No scene view: nothing is shown.
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
            // No scene view: nothing is shown.
        }
    }
}
