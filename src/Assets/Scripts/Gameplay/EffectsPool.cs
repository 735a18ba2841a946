/*
 * Keeps a per-type pool of effect instances built from the prefabs in the serialized effects
 * table, all parked under one root object in the scene named "Game". GetInstance hands out the
 * first free instance of a type or instantiates a new one, and ReturnInstance only reparents an
 * effect back under the root. On Awake a coroutine pre-creates PoolCount instances for each type,
 * one type per frame. Reset deinitialises every live effect, and OnDestroy tears everything down
 * and unloads unused assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Gameplay
{

	public class EffectsPool : Script
	{
		#region Types
		[Serializable]
		public class EffectInstance
		{
			public BaseEffect effect;
			public Transform transform;
		}
		#endregion
		#region Properties
		[SerializeField]
		EffectsObject effectsPool;
		Transform effectsParent;
		/// <summary>
		/// Instances per effect type; entries whose effect or transform has been destroyed are
		/// pruned at the start of each GetInstance for that type.
		/// </summary>
		Dictionary<EffectType, List<EffectInstance>> instances = new Dictionary<EffectType, List<EffectInstance>>();
		#endregion
		#region Methods


		#endregion
		#region Public methods

		/// <summary>
		/// Editor context-menu helper that renames each table entry to its EffectType name.
		/// </summary>
		[ContextMenu("TEMP")]
		public void TEMP()
		{

			foreach (var type in effectsPool.Keys)
			{
				effectsPool[type].name = type.ToString();
			}
		}

		#endregion
		#region Private methods

		void Awake ()
		{
			// Root for pooled effects, set to the origin with identity rotation and unit scale,
			// then moved into the scene named "Game".
			effectsParent = new GameObject("EffectsPool").transform;
			effectsParent.transform.position = Vector3.zero;
			effectsParent.transform.localScale = Vector3.one;
			effectsParent.transform.rotation = Quaternion.identity;
			SceneManager.MoveGameObjectToScene(effectsParent.gameObject, SceneManager.GetSceneByName("Game"));
			StartCoroutine(Prewarm ());
		}

		IEnumerator Prewarm()
		{
			List<BaseEffect> effectsInWork = new List<BaseEffect>();
			EffectInstance curInstance = new EffectInstance();
			foreach (var curEffectType in effectsPool.Keys)
			{
				int count = effectsPool[curEffectType].PoolCount;
				for (int i = 0; i < count; i++)
				{
					curInstance = GetInstance(curEffectType);
					if (curInstance.effect == null)
						continue;
					// Marking the instance busy makes the next GetInstance call for this type
					// instantiate a fresh object instead of returning this one, so the loop ends
					// up with PoolCount distinct instances.
					curInstance.effect.ForceSetIsFree(false);
					effectsInWork.Add(curInstance.effect);
					ReturnInstance(curInstance.effect);
				}
				yield return null;
			}
			
			// After one more frame, every prewarmed effect is marked free again and parked under
			// the root.
			yield return null;
			foreach (var curEffect in effectsInWork)
			{
				curEffect.ForceSetIsFree(true);
				ReturnInstance(curEffect);
			}
		}

		public EffectInstance GetInstance(EffectType type, bool enableIfEffectIsNull = false)
		{
			if (!instances.ContainsKey(type))
				instances.Add(type, new List<EffectInstance>());
			// Unity's overloaded null check also catches destroyed objects, so stale entries are
			// dropped before the search.
			instances[type].RemoveAll(a => a.transform == null || a.effect == null);
			EffectInstance result = instances[type].FirstOrDefault(a => a.effect == null || a.effect.isFree);
			if (result == null)
			{
				result = new EffectInstance();
				instances[type].Add(result);
				result.transform = Instantiate(GetPrefab(type));
				// New instances start inactive unless enableIfEffectIsNull is true.
				result.transform.gameObject.SetActive(enableIfEffectIsNull);
				result.effect = result.transform.GetComponent<BaseEffect>();
				// A prefab without a BaseEffect is returned as is, with no link to the pool;
				// because its effect is null, the next call prunes its entry.
				if (result.effect == null)
					return result;
				result.effect.effectsPool = this;
				result.effect.Prewarm();
			}
			// Non-UI instances (those without a RectTransform) are detached to the scene root at
			// the origin with unit scale; UI instances keep their parent.
			if (result != null && result.transform != null && result.transform.GetComponent<RectTransform>() == null)
			{
				result.transform.parent = null;
				result.transform.position = Vector3.zero;
				result.transform.localScale = Vector3.one;
			}
			return result;
		}

		/// <summary>
		/// Leaves the effect's free flag unchanged; it only moves the effect back under the pool
		/// root when it is parented elsewhere.
		/// </summary>
		public void ReturnInstance(BaseEffect effect)
		{
			if (effect.transform.parent != effectsParent)
				effect.transform.SetParent(effectsParent);
		}

		public Transform GetPrefab(EffectType type)
		{
			return effectsPool[type].EffectTransform;
		}

		/// <summary>
		/// Runs on board reset through EffectsCreator; it calls Deinit on each live pooled effect
		/// but keeps the instances.
		/// </summary>
		public void Reset()
		{
			foreach (var kv in instances)
			{
				if (kv.Value == null)
					continue;
				for (int i = 0; i < kv.Value.Count; i++)
				{
					if (kv.Value[i].effect != null)
					{
						kv.Value[i].effect.Deinit();
					}
				}
			}
		}

		void OnDestroy()
		{
			// Clears each effect's link back to this pool, destroys the instance objects and
			// empties the map, then nulls the prefab table entries before unloading unused assets.
			instances.Do(a => a.Value.Do(b => { if (b.effect != null) b.effect.effectsPool = null; b.effect = null;  if (b.transform != null) Destroy(b.transform.gameObject);  b.transform = null; }));
		    instances.Clear();
		    effectsPool.Keys.Do(a => effectsPool[a] = null);
            Resources.UnloadUnusedAssets();
        }

		#endregion
		#region Unity lifecycle

		#endregion
		#region MessageHandlers

		#endregion
		
	}
}
