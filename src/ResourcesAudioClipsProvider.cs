using System;
using UnityEngine;

/// <summary>
/// Sounds and music shipped in Resources/Sounds, by clip name.
/// </summary>
public class ResourcesAudioClipsProvider : IAudioClipsProvider
{
    private const string SoundsFolder = "Sounds/";

    public void GetAudioClip(string key, Action<AudioClip> clipAction)
    {
        SSingleton<ResourcesController>.I.Load(SoundsFolder + key, asset => clipAction(asset as AudioClip), typeof(AudioClip));
    }
}
