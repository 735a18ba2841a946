/*
 * Remembers the board position of each placed effect. When the screen type changes, on the next
 * frame it repositions and rescales all of them from those board positions. EffectsCreator adds an
 * entry for each effect it creates, and ClearNullEffects drops entries whose transform has been
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

internal class EffectsContainer : MonoBehaviour
{
    /// <summary>
    /// OriginalScale is the scale before the UI multiplier, so rescaling after a screen change
    /// starts from it and never compounds.
    /// </summary>
    private struct PositionedEffect
    {
        public Transform Transform;
        public Assets.Scripts.Gameplay.Position Position;
        public Vector3 OriginalScale;
        public bool IsGlobal;
        public bool UILayer;
        public bool IsCurrent;
    }

    private List<PositionedEffect> effects = new List<PositionedEffect>();

    public int CurrentEffectsCount
    {
        // Counts only effects created with addToCurEffects; AllEffectsDestroied checks this for
        // zero.
        get { return effects.Count(x => x.IsCurrent); }
    }

    private void Awake()
    {
        ScreenController.ScreenTypeChanged_Event += OnScreenTypeChangedHandler;
    }

    private void OnDestroy()
    {
        ScreenController.ScreenTypeChanged_Event -= OnScreenTypeChangedHandler;
    }

    public void AddEffect(Assets.Scripts.Gameplay.Position position, Transform effectTransform, Vector3 originalScale, bool isGlobal, bool uiLayer, bool isCurrent)
    {
        ClearNullEffects();
        effects.Add(new PositionedEffect { Position = position, Transform = effectTransform, OriginalScale = originalScale, IsGlobal = isGlobal, UILayer = uiLayer, IsCurrent = isCurrent });
    }

    public void RemoveEffect(Transform effect)
    {
        // Removes every entry with this transform, including repeats.
        effects = effects.Where(e => e.Transform != effect).ToList();
    }

    public void ClearNullEffects()
    {
        effects = effects.Where(e => e.Transform != null).ToList();
    }

    private void OnScreenTypeChangedHandler(ScreenType type)
    {
        // Deferred one frame; destroyed entries are cleared first so the loop touches only live
        // transforms.
        DeferredRun.RunNextFrame_s(() =>
        {
            ClearNullEffects();
            foreach (var e in effects)
            {
                // Global effects get world positions and others local ones; UI-layer effects
                // rescale from OriginalScale times the current effects scale.
                if (e.IsGlobal)
                    e.Transform.position = SingleScript<Board>.I.GetUICoordinates(e.Position);
                else
                    e.Transform.localPosition = SingleScript<Board>.I.GetUICoordinates(e.Position);
                if (e.UILayer)
                    e.Transform.localScale = e.OriginalScale * SingleScript<EffectsCreator>.I.GetEffectsScale();
                else
                    e.Transform.localScale = e.OriginalScale;
            }
        });
    }
}
