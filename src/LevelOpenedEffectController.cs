using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The effect played over a level item when the level opens: it shows the level's number like the
/// item does, and when it ends hands the item back and removes itself.
/// </summary>
public class LevelOpenedEffectController : Script
{
    [SerializeField]
    private TextMeshPro _levelLabel;
    [SerializeField]
    private float _duration = 1f;

    public void Init(int levelNum, float fontSize, Vector3 btnsScale, Action onFinished)
    {
        _levelLabel.text = (levelNum + 1).ToString();
        _levelLabel.fontSize = fontSize;
        // The label keeps the item's label size whatever the scale of the effect.
        _levelLabel.transform.localScale = new Vector3(1 / btnsScale.x, 1 / btnsScale.y, 1);

        RunDeferred(_duration, () =>
        {
            if (onFinished != null)
                onFinished();
            Destroy(gameObject);
        });
    }
}
