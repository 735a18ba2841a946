/*
 * Throttles water bubble generation across board columns. While allowed, reading CanGenerate
 * returns true once, clears the flag and starts a cooldown coroutine. After DELAY seconds that
 * coroutine re-enables generation if fewer than maxBubbles bubbles are active. GenerateBubble
 * records a random column or refuses at the cap, and RemoveBubble frees a column and restarts the
 * cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaterBubblesManager : SSingleton<WaterBubblesManager> 
{
    public const float DELAY = 1.5f;

    private float timer;

    private int maxBubbles;
  
    private bool canGenerate = true;

    private bool blockGeneration;

    private List<int> bubblesCol = new List<int>();

    public bool CanGenerate 
    {
        get
        {
            // BlockGeneration(true) overrides everything and leaves the cooldown untouched.
            if(blockGeneration)
                return false;

            bool val = canGenerate;

            if(canGenerate)
            {
                canGenerate = false;
                StartCoroutine(SetCanGenerate());
            }

            return val;
        }
    }

    public int GenerateBubble(int boardWidth, int waterLevel)
    {
        // Uses integer division. Example: width 9 and water level 12 give 9 / 3 + min(12, 9) / 3 =
        // 3 + 3 = 6 bubbles.
        maxBubbles = boardWidth / 3 + Mathf.Min(waterLevel, 9)/3;

        // With int arguments the upper bound is excluded, so the column ranges from 1 to
        // boardWidth - 1.
        int col = UnityEngine.Random.Range(1, boardWidth);

        if (bubblesCol.Count < maxBubbles)
        {
            bubblesCol.Add(col);
        }
        else
        {
            // At the cap, only SetCanGenerate, started by RemoveBubble or CanGenerate, turns
            // generation back on.
            canGenerate = false;
            return -1;
        }

        return col;
    }

    private IEnumerator SetCanGenerate()
    {
        // A non-zero timer means a cooldown is already counting, so a second coroutine exits
        // instead of adding time.
        if(timer != 0)
            yield break;

        while (timer < DELAY)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        timer = 0;

        if(bubblesCol.Count < maxBubbles)
            canGenerate = true;
    }

    public void RemoveBubble(int col)
    {
        StartCoroutine(SetCanGenerate());

        // Removes a single matching column entry, since the same column can be recorded more than
        // once.
        bubblesCol.Remove(col);
    }

    public void RemoveBubbles()
    {
        bubblesCol.Clear();
    }

    public void BlockGeneration(bool value)
    {
        blockGeneration = value;
    }
}
