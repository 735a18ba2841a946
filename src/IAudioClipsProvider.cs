/*
 * GetAudioClip looks a clip up by string key and hands it to the callback instead of returning it.
 */
using System;
using UnityEngine;

public interface IAudioClipsProvider
    {
        void GetAudioClip(string key, Action<AudioClip> clipAction);
    }
