/*
 * Animates a path hint along a list of cells using a fixed pool of sprite renderers. ShowWay hides
 * every sprite, then schedules one deferred step per cell. Each step moves a pooled sprite to that
 * cell's UI position, resets its alpha and turns it toward the cell's direction. Disable is
 * scheduled after the last step. Each frame, Update fades every enabled sprite and slides it along
 * its local right axis. Sprite scales are set at Start and again whenever the screen type changes,
 * until OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathwaysHelperElement : MonoBehaviour
{
    /// <summary>
    /// Alpha lost per second; starting from START_ALPHA 0.8, a sprite reaches zero after 0.32 s.
    /// </summary>
    private const float FADE_OUT_SPEED = 2.5f;
    private const float ONE_STEP_DURATION_SECONDS = 0.08f;
    private const float MOVE_SPEED = 2.1f;
    private const float DEFAULT_SCALE = 1.5f;
    private const float START_ALPHA = 0.8f;

    [SerializeField] private List<SpriteRenderer> sprites;

    private void Start()
    {
        DefineSpritesScales();
        ScreenController.ScreenTypeChanged_Event += HandleScreenTypeChanged;
    }

    public void ShowWay(List<Cell> way)
    {
        foreach (SpriteRenderer sprite in sprites)
        {
            sprite.enabled = false;
        }

        for (int i = 0; i < way.Count; i++)
        {
            // Local copy so each deferred closure captures its own index rather than the shared
            // loop variable.
            int index = i;
            // Sprites are reused round-robin: with 4 sprites, cell index 4 takes sprite 0 again
            // and restarts its fade at the new position.
            SpriteRenderer sprite = sprites[index % sprites.Count];
            DeferredRun.Run(ONE_STEP_DURATION_SECONDS * (index + 1), () =>
            {
                // Unity null check, because the renderer may be destroyed before the deferred step
                // runs.
                if (sprite == null)
                {
                    return;
                }

                sprite.transform.position = SingleScript<Board>.I.GetUICoordinates(way[index].Position);
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, START_ALPHA);
                sprite.enabled = true;
                // The rotation points the sprite's local right axis, which Update moves along, in
                // the cell's step direction.
                sprite.transform.localEulerAngles = Vector3.forward * GetSpriteAngleForCell(way[index]);
            });
        }

        // The last cell is placed at step way.Count, and sprites.Count extra steps give it time to
        // fade. For example, 10 cells and 4 sprites give 14 × 0.08 = 1.12 s.
        DeferredRun.Run(ONE_STEP_DURATION_SECONDS * (way.Count + sprites.Count), Disable);
    }

    private ExtendedDirection GetDirectionForCell(Cell cell)
    {
        if (!cell.Direction.HasValue)
        {
            return ExtendedDirection.Down;
        }

        // The direction is combined with the next high-priority cell's only when that cell exists,
        // has a direction and differs; otherwise the cell's own direction is used.
        if (cell.NextHighPriorityCell == null || cell.NextHighPriorityCell.Direction == cell.Direction || !cell.NextHighPriorityCell.Direction.HasValue)
        {
            return cell.Direction.Value.ToExtendedDirection();
        }

        var newDirection = ExtendedDirection.Down.CombineDirections(cell.Direction.Value, cell.NextHighPriorityCell.Direction.Value);
        // A combination that yields null falls back to Down.
        return newDirection ?? ExtendedDirection.Down;
    }

    private float GetSpriteAngleForCell(Cell cell)
    {
        // Degrees around z, counterclockwise from right; unknown directions point down like Down.
        switch (GetDirectionForCell(cell))
        {
            case ExtendedDirection.LeftUp:
                return 135;
            case ExtendedDirection.RightUp:
                return 45;
            case ExtendedDirection.LeftDown:
                return 225;
            case ExtendedDirection.RightDown:
                return -45;
            case ExtendedDirection.Left:
                return 180;
            case ExtendedDirection.Right:
                return 0;
            case ExtendedDirection.Up:
                return 90;
            case ExtendedDirection.Down:
                return -90;
            default:
                return -90;
        }
    }

    private void Update()
    {
        foreach (SpriteRenderer sprite in sprites)
        {
            if (sprite.enabled)
            {
                // Alpha is clamped at zero, so a faded sprite stops moving but stays enabled until
                // Disable or the next ShowWay.
                if (sprite.color.a > 0)
                {
                    sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, Mathf.Max(sprite.color.a - FADE_OUT_SPEED * Time.deltaTime, 0));
                    sprite.transform.localPosition += sprite.transform.right * MOVE_SPEED * Time.deltaTime;
                }
            }
        }
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        // Unity destroyed-object check, since Disable is also invoked by a deferred run that may
        // fire after destruction.
        if (this == null)
        {
            return;
        }

        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        ScreenController.ScreenTypeChanged_Event -= HandleScreenTypeChanged;
    }

    private void HandleScreenTypeChanged(ScreenType type)
    {
        DefineSpritesScales();
    }

    private void DefineSpritesScales()
    {
        foreach (SpriteRenderer sprite in sprites)
        {
            sprite.transform.localScale = Vector3.one * DEFAULT_SCALE * SingleScript<EffectsCreator>.I.GetEffectsScale();
            // Rescaling also hides the sprites, so a screen-type change cuts a running animation
            // short.
            sprite.enabled = false;
        }
    }
}
