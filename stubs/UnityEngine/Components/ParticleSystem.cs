// Stand-in for UnityEngine's ParticleSystem (no renderer here): holds its playback time and start colour; nothing is emitted.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Playback position in seconds.
        /// </summary>
        public float time { get; set; }

        /// <summary>
        /// Colour given to particles when they are emitted.
        /// </summary>
        public Color startColor { get; set; } = Color.white;

        /// <summary>
        /// Removes all live particles. None are simulated here, so there are none to remove and the
        /// playback time stays, as in Unity.
        /// </summary>
        public void Clear()
        {
        }
    }
}
