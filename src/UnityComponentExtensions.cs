using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers over Unity components: animator clip lengths and transform hierarchies.
/// </summary>
public static class UnityComponentExtensions
{
    /// <summary>
    /// Length in seconds of the animator's clip of that name, or 0 when it has none.
    /// </summary>
    public static float GetAnimationClipLength(this Animator animator, string clipName)
    {
        foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == clipName)
            {
                return clip.length;
            }
        }
        return 0f;
    }

    /// <summary>
    /// Length in seconds of the animator's clip at that index, or 0 when there is none.
    /// </summary>
    public static float GetAnimationClipLength(this Animator animator, int clipIndex)
    {
        AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
        if (clipIndex < 0 || clipIndex >= clips.Length)
        {
            return 0f;
        }
        return clips[clipIndex].length;
    }

    /// <summary>
    /// Every transform below this one, depth first (each child followed by its own children);
    /// this one not included.
    /// </summary>
    public static List<Transform> GetAllChildrenList(this Transform transform)
    {
        List<Transform> result = new List<Transform>();
        AddChildren(transform, result);
        return result;
    }

    /// <summary>
    /// The direct children, in order.
    /// </summary>
    public static IEnumerable<Transform> GetTopChildren(this Transform transform)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            yield return transform.GetChild(i);
        }
    }

    /// <summary>
    /// Names from the root down to this transform, joined by '/', as GameObject.Find takes them.
    /// </summary>
    public static string GetPath(this Transform transform)
    {
        string path = transform.name;
        Transform parent = transform.parent;
        while (parent != null)
        {
            path = parent.name + "/" + path;
            parent = parent.parent;
        }
        return path;
    }

    private static void AddChildren(Transform transform, List<Transform> result)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            result.Add(child);
            AddChildren(child, result);
        }
    }
}
