// Stand-in for UnityEngine's Collider (no physics here): the 3D collider a primitive carries.
namespace UnityEngine
{
    public class Collider : Component
    {
    }
}
