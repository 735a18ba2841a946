/*
 * Serializable data for effect pools: two dictionaries keyed by EffectType, one to a transform and
 * one to a pool entry with a name, a transform and a count of instances.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
    [global::System.Serializable]
    public class EffectsTransforms : SerializableDictionary<EffectType, Transform> { }

    [global::System.Serializable]
    public class EffectPoolObject
    {
        public string name;
        public Transform EffectTransform;
        /// <summary>
        /// Number of instances per effect type. Defaults to 10.
        /// </summary>
        public int PoolCount = 10;
    }

    [global::System.Serializable]
    public class EffectsObject : SerializableDictionary<EffectType, EffectPoolObject> { }
}
