/*
 * Pre-creates two star-glow effect instances from one prefab and keeps them under this object.
 * They start active but are parked far away at zero scale. One deferred step later, their
 * particles are reset, the glow animation is started and both are deactivated, ready for later use
 * through the public properties.
 */
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;

public class AdvSceneEffects : SingleScript<AdvSceneEffects> {
    
    [SerializeField]
    private GameObject levelItemStarGlowPrefab;
    public EffectsTransforms EffectsTransforms;

    public GameObject levelItemStarGlowInstance1 { get; private set; }
    public GameObject levelItemStarGlowInstance2 { get; private set; }

    public void Prewarm() {
        levelItemStarGlowInstance1 = Instantiate(levelItemStarGlowPrefab);
        levelItemStarGlowInstance2 = Instantiate(levelItemStarGlowPrefab);
        levelItemStarGlowInstance1.SetActive(true);
        levelItemStarGlowInstance2.SetActive(true);

        levelItemStarGlowInstance1.transform.parent = transform;
        // Both instances sit 10000 units out on every local axis and at zero scale, so nothing
        // shows while they are briefly active.
        levelItemStarGlowInstance1.transform.localPosition = Vector3.one * 10000;
        levelItemStarGlowInstance2.transform.parent = transform;
        levelItemStarGlowInstance2.transform.localPosition = Vector3.one * 10000;

        levelItemStarGlowInstance1.transform.localScale = Vector3.zero;
        levelItemStarGlowInstance2.transform.localScale = Vector3.zero;

        // The reset runs later rather than right away, after the instances have been active. Union
        // merges the particle systems of both instances, dropping any duplicates.
        DeferredRun.Run(() => {
            levelItemStarGlowInstance1.GetComponentsInChildren<ParticleSystem>(true).Union(levelItemStarGlowInstance2.GetComponentsInChildren<ParticleSystem>(true)).Do(a => {
                a.Clear();
                a.time = 0;
            });
            // The animation is started before deactivation, so the Animator is already on that
            // state when the object is enabled again.
            levelItemStarGlowInstance1.GetComponent<Animator>().Play("star_map_glow");
            levelItemStarGlowInstance2.GetComponent<Animator>().Play("star_map_glow");
            levelItemStarGlowInstance1.SetActive(false);
            levelItemStarGlowInstance2.SetActive(false);
        });
    }
}
