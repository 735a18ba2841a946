/*
 * Singleton front end for placing effects. Each CreateEffect overload turns its input into
 * coordinates and ends in the Vector3 overload. That overload takes an instance from EffectsPool,
 * registers it with EffectsContainer and sets its position and scale. The class also resets the
 * pool whenever the board raises its reset event, and reports whether all current effects are
 * gone.
 */
using UnityEngine;
using Assets.Scripts.Gameplay;

public class EffectsCreator : SingleScript<EffectsCreator>
{
    private const float EFFECT_SCALE = 1.23924f;

    [SerializeField]
    private EffectsPool effectsPool;

    [SerializeField]
    private EffectsContainer container;

    public EffectsPool EffectsPool { get { return effectsPool; } }

    /// <summary>
    /// Normalized viewport height of the board camera, used as the UI scale factor.
    /// </summary>
    private float CameraScale { get { return SingleScript<Board>.I.BoardCamera.rect.height; } }

    private void Awake()
    {
        InitInstance(false);
        // Subscribes only if a Board already exists when this object awakes.
        if (SingleScript<Board>.Exists)
            SingleScript<Board>.I.ResetedEvent += ResetEffectsPool;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (SingleScript<Board>.Exists)
            SingleScript<Board>.I.ResetedEvent -= ResetEffectsPool;
    }

    private void ResetEffectsPool()
    {
        effectsPool.Reset();
    }

    public Transform InstantiateEffect(EffectType effectType)
    {
        // After taking an instance, destroyed entries are pruned from the container.
        var effectTransform = effectsPool.GetInstance(effectType).transform;
        ClearCurrentEffects();
        return effectTransform;
    }

    public void RemoveEffectFromCurrentEffects(Transform effect)
    {
        container.RemoveEffect(effect);
    }

    private void ClearCurrentEffects()
    {
        container.ClearNullEffects();
    }

    public bool AllEffectsDestroied()
    {
        ClearCurrentEffects();
        // True only when no current effect remains and no game message is being shown.
        return container.CurrentEffectsCount == 0 && !SceneGuiGame.Instance.ShowingGameMessage();
    }

    public Transform CreateEffect(EffectType effectType, Item item, bool addToCurEffects = true)
    {
        return CreateEffect(effectType, SingleScript<Board>.I.ItemPositionToUI(item), addToCurEffects);
    }

    public Transform CreateEffect(EffectType effectType, Position position, bool addToCurEffects = true, bool uiLayer = true)
    {
        // UI coordinates when uiLayer is true; otherwise world coordinates, made from the board's
        // position plus the board-relative offset.
        var coords = GetEffectPosition(position, uiLayer);
        return CreateEffect(effectType, coords, addToCurEffects, uiLayer: uiLayer);
    }

    public Vector3 GetEffectPosition(Position position, bool uiLayer = true)
    {
        Vector3 coords;
        if (uiLayer)
            coords = SingleScript<Board>.I.GetUICoordinates(position.Col, position.Row);
        else
            coords = SingleScript<Board>.I.transform.position + SingleScript<Board>.I.GetBoardCoordinates(position);
        return coords;
    }


    public Transform CreateEffect(EffectType effectType, float col, float row, bool addToCurEffects = true)
    {
        return CreateEffect(effectType, SingleScript<Board>.I.GetUICoordinates(col, row), addToCurEffects);
    }

    public Transform CreateEffect(EffectType effectType, Vector3 coords, bool addToCurEffects = true, bool isGlobal = true, bool uiLayer = true)
    {
        var effectTransform = InstantiateEffect(effectType);
        // The container stores the localScale from before the UI multiplier as OriginalScale, plus
        // the board position derived from coords, so a later screen change can reapply both.
        container.AddEffect(SingleScript<Board>.I.GetPositionByUICoordinates(coords), effectTransform, effectTransform.localScale, isGlobal, uiLayer, addToCurEffects);
        if (isGlobal)
            effectTransform.position = coords;
        else
            effectTransform.localPosition = coords;
        if (uiLayer)
            effectTransform.localScale *= GetEffectsScale();
        return effectTransform;
    }

    public float GetEffectsScale()
    {
        // Example: a viewport height of 0.5 gives 1.23924 × 0.5 = 0.61962.
        return EFFECT_SCALE * CameraScale;
    }
}
