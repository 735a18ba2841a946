/*
 * Controls a goal marker. SetGoalType activates the child object for the goal type, and
 * SetBearSize scales the _bear transform from a size class and a factor. GetScale reads that scale
 * back, and IsVertical tests the object's z rotation.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    [SerializeField] private Transform _bear;
    [SerializeField] private Transform _honeyBear;

    public void SetGoalType(GoalInfo.GoalType type)
    {
        switch (type)
        {
            case GoalInfo.GoalType.Bear:
                // Finds the direct child by name rather than through _bear or _honeyBear, so the
                // prefab needs children named Bear and HoneyBear.
                transform.Find("Bear").gameObject.SetActive(true);
                break;
            case GoalInfo.GoalType.HoneyBear:
                transform.Find("HoneyBear").gameObject.SetActive(true);
                break;
            default:
                Debug.LogError(string.Format("Goal type {0} not supported", type));
                break;
        }
    }

    public void SetBearSize(BearSizeType size, float factor)
    {
        float scale = 1f;
        switch (size)
        {
            case BearSizeType.Small:
                // With factor 1, Small gives 0.3 × 0.65 = 0.195, Normal gives 0.375 and Big gives
                // 0.6. An unsupported size logs an error and applies scale 1.
                scale = 0.3f * factor * .65f;
                break;
            case BearSizeType.Normal:
                scale = 0.3f * factor * 1.25f;
                break;
            case BearSizeType.Big:
                scale = 0.3f * factor * 2f;
                break;
            default:
                Debug.LogError(string.Format("bear size {0} not supported", size));
                break;
        }

        // Only x and y are scaled, and z stays 1.
        _bear.localScale = new Vector3(scale, scale, 1);
    }

    public bool IsVertical()
    {
        Quaternion rot = transform.rotation;
        // The quaternion's z component is exactly 0 with no rotation or with a rotation purely
        // about x or y. Any rotation about z, however small, returns false.
        return rot.z.Equals(0f);
    }

    public float GetScale()
    {
        return _bear.localScale.x;
    }
}
