// Stand-in for UnityEngine's Collider2D (no physics here): holds whether it is a trigger.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }
}
