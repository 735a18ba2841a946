/*
 * Base for pooled visual effects. Init marks the effect busy, restarts its particles, animators
 * and trails, and starts a countdown. Update counts down and calls Deinit, which hides the object,
 * removes it from the EffectsCreator's current effects and returns it to its pool. isFree tells a
 * pool whether the instance can be reused.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Gameplay
{
    public class BaseEffect : MonoBehaviour
    {
        /// <summary>
        /// Pairs an Animator with the state that is played from its start on every Init.
        /// </summary>
        [Serializable]
        public class AnimatorInfo
        {
            public Animator animator;
            public string stateName;
        }

        public AnimatorInfo[] animators;
        public ParticleSystem[] particles;
        public TrailRenderer[] trails;

        [HideInInspector]
        public EffectsPool effectsPool;

        /// <summary>
        /// True from Awake until Init, and again after Deinit.
        /// </summary>
        public bool isFree { get; private set; }

        private float deinitTimer;

        public virtual void Awake()
        {
            isFree = true;
        }

        /// <summary>
        /// Particles are cleared before activation so old particles do not show for a frame.
        /// Animators and trails restart after activation, because a disabled Animator cannot Play.
        /// Without a delay the effect lives one second.
        /// </summary>
        public virtual void Init(float deinitDelay = 1f)
        {
            isFree = false;

            deinitTimer = deinitDelay;

            InitParticles();

            gameObject.SetActive(true);

            InitAnimators();
            InitTrails();
        }

        protected virtual void InitAnimators()
        {
            // Every entry needs a non-null animator. It is enabled before Play so the restart
            // takes effect.
            for (int i = 0; i < animators.Length; i++)
            {
                Animator animator = animators[i].animator;
                animator.enabled = true;
                // Plays on layer 0 at normalized time 0, restarting the state from the beginning.
                animator.Play(animators[i].stateName, 0, 0);
            }
        }

        protected virtual void InitParticles()
        {
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].Clear();
                particles[i].time = 0f;
            }
        }
        
        protected virtual void InitTrails()
        {
            // Each trail's time is saved and then zeroed, so points left from the previous use are
            // dropped. The saved times are restored in a deferred call.
            float[] trailsTimes = new float[trails.Length];
            for (int i = 0; i < trails.Length; i++)
            {
                trailsTimes[i] = trails[i].time;
            }
            for (int i = 0; i < trails.Length; i++)
            {
                trails[i].time = 0f;
            }
            // The closure captures the saved times, and reads the trails array again when it runs.
            DeferredRun.Run(() =>
            {
                for (int i = 0; i < trails.Length; i++)
                {
                    trails[i].time = trailsTimes[i];
                }
            });
        }

        public virtual void Deinit()
        {
            isFree = true;

            gameObject.SetActive(false);

            // Skipped when no EffectsCreator instance exists.
            if (SingleScript<EffectsCreator>.Exists)
            {
                SingleScript<EffectsCreator>.I.RemoveEffectFromCurrentEffects(transform);
            }

            if (effectsPool != null)
            {
                effectsPool.ReturnInstance(this);
            }
        }

        public virtual void Update()
        {
            if (isFree)
            {
                return;
            }

            // Example: with the default delay of 1 at 60 fps, Deinit runs after about 60 frames.
            deinitTimer -= Time.deltaTime;

            if (deinitTimer <= 0f)
            {
                Deinit();
            }
        }

        /// <summary>
        /// Only the flag changes. After a timer-driven Deinit the timer is at or below zero, so
        /// setting false makes the next Update call Deinit.
        /// </summary>
        public virtual void ForceSetIsFree(bool isFree)
        {
            this.isFree = isFree;
        }

        public virtual void Prewarm()
        {
        }
    }
}
