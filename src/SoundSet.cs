using System;

/// <summary>
/// The player's sound settings, saved as XML by SaveManager.
/// </summary>
[Serializable]
public class SoundSet
{
    public bool CanPlayMusic;
    public bool CanPlaySounds;
    public float MusicVolume;
    public float SoundVolume;
}
