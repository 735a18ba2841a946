// Stand-in for UnityEngine's TrailRenderer (no renderer here): holds how long its trail lasts.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        /// <summary>
        /// Seconds a trail point lives.
        /// </summary>
        public float time { get; set; } = 5f;
    }
}
