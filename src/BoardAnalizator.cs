/*
 * Waits until the board has stayed calm for a given time, then runs a callback. The coroutine is
 * started through the Invoker singleton. It adds each frame's deltaTime while BoardIsCalmDawned
 * holds and resets to zero when it does not.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;

static public class BoardAnalizator
{
    static public void WaitBoardIsCalmedDown(float boardShouldBeCalmedDownSeconds, Action callback)
    {
        SSingleton<Invoker>.Instance.DoCoroutine(WaitBoardIsCalmedDownCoroutine(boardShouldBeCalmedDownSeconds, callback));
    }

    static public IEnumerator WaitBoardIsCalmedDownCoroutine(float timeForCalmDown, Action callback)
    {
        float calmDownSecondsPast = 0.0f;
        // E.g. with 0.5 s, a board that settles for 0.3 s and then moves again restarts the count,
        // so the callback needs an unbroken 0.5 s.
        while (calmDownSecondsPast < timeForCalmDown)
        {
            if (BoardIsCalmDawned())
            {
                calmDownSecondsPast += Time.deltaTime;
            }
            else
            {
                calmDownSecondsPast = 0.0f;
            }
            yield return null;
        }
        if (null != callback)
        {
            callback();
        }
    }

    /// <summary>
    /// Returns false if any item is not IsReadyForMatching, if any item is IsReadyForAction, or if
    /// EffectsCreator reports effects still alive; otherwise returns true.
    /// </summary>
    static public bool BoardIsCalmDawned()
    {
        /*
         * Board is calmed down when:
         * All item are not falling.
         * All item has no enabled animation.
         * All effests are destroied.
        */

        var items = SingleScript<Board>.Instance.GetItems().ToList();

        bool everyItemHasNoFalling = !items.All(t => t.IsReadyForMatching);

        if (everyItemHasNoFalling)
        {
            return false;
        }

        bool everyItemHasNoAnimationEnabled = items.Any(x => x.IsReadyForAction);

        if (everyItemHasNoAnimationEnabled)
        {
            return false;
        }

        if (!SingleScript<EffectsCreator>.Instance.AllEffectsDestroied())
        {
            return false;
        }

        return true;
    }
}
