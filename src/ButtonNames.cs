/*
 * Five named buttons on the welcome, guest and failed-login screens.
 */
using UnityEngine;

    public enum ButtonNames
    {
        Play_Welcome,
        Play_Guest,
        Login_Welcome,
        Login_Guest,
        Facebook_Failed_Close        
    }
