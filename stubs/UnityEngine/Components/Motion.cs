// Stand-in for UnityEngine's Motion (no animation assets here): the base of AnimationClip.
namespace UnityEngine
{
    public class Motion : Object
    {
    }
}
