/*
 * Shares one System.Random across threads and locks it on each call, since Random is not
 * thread-safe; max is exclusive.
 */
using System;

public static class ThreadedRandom
{
    private static Random _rand = new Random();

    public static int Range(int min, int max)
    {
        lock (_rand)
        {
            return _rand.Next(min, max);
        }
    }
}
