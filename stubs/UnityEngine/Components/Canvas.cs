// Stand-in for UnityEngine's Canvas (no renderer here): the root a UI hangs under, with its reference pixels per unit.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// Sprite pixels that make one UI unit at this canvas; 100 unless set.
        /// </summary>
        public float referencePixelsPerUnit { get; set; } = 100f;
    }
}
