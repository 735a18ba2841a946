/*
 * Base GUI singleton whose timed RunDeferred turns input off through EventSystemController until
 * the deferred callback has run, then back on.
 */
using System;

public abstract class SceneGui<T> : SingleScript<T> where T : SingleScript<T>
{
    private const float DEFAULT_CANVAS_HEIGHT = 1200f;

    protected override void RunDeferred(float wait, Action callback)
    {
        EventSystemController.SetInputEnabled(false);
        base.RunDeferred(wait, delegate
        {
            callback();
            EventSystemController.SetInputEnabled(true);
        });
    }
}
