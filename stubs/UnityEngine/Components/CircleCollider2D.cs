// Stand-in for UnityEngine's CircleCollider2D (no physics here): a 2D collider.
namespace UnityEngine
{
    public sealed class CircleCollider2D : Collider2D
    {
    }
}
