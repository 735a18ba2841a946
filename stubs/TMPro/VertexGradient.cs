// Stand-in for TextMesh Pro's VertexGradient (no renderer here): the four corner colours of a text gradient.
using System;
using UnityEngine;

namespace TMPro
{
    [Serializable]
    public struct VertexGradient
    {
        public Color topLeft;

        public Color topRight;

        public Color bottomLeft;

        public Color bottomRight;
    }
}
