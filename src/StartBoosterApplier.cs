/*
 * Base for start boosters. It stores the completion callback that subclasses call with success or
 * failure.
 */
using System;
using UnityEngine;

public class StartBoosterApplier
{
    protected Action<bool> finished;
    public StartBoosterApplier(Action<bool> finished)
    {
        this.finished = finished;
    }
}
