// Stand-in for UnityEngine's Mesh (no GPU here): holds the vertices, colours, texture coordinates and triangles given to it.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private readonly List<Vector3> _vertices = new List<Vector3>();
        private readonly List<Color32> _colors = new List<Color32>();
        private readonly Dictionary<int, List<Vector2>> _uvs = new Dictionary<int, List<Vector2>>();
        private readonly Dictionary<int, List<int>> _triangles = new Dictionary<int, List<int>>();

        /// <summary>
        /// Empties the mesh.
        /// </summary>
        public void Clear()
        {
            _vertices.Clear();
            _colors.Clear();
            _uvs.Clear();
            _triangles.Clear();
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            _vertices.Clear();
            _vertices.AddRange(inVertices);
        }

        public void SetColors(List<Color32> inColors)
        {
            _colors.Clear();
            _colors.AddRange(inColors);
        }

        /// <summary>
        /// Texture coordinates for the given channel (0 is the main one).
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs)
        {
            _uvs[channel] = new List<Vector2>(uvs);
        }

        /// <summary>
        /// Vertex indices, three a triangle, for the given submesh.
        /// </summary>
        public void SetTriangles(List<int> triangles, int submesh)
        {
            _triangles[submesh] = new List<int>(triangles);
        }
    }
}
