/*
 * Singleton that plays sound effects and named music tracks, each on its own spawned GameObject
 * that holds an AudioSource and a SoundObjectSnd or SoundObjectMus. Effects are tracked per sender
 * and clip name, and music per name. The sound objects remove their own entries when they stop or
 * are destroyed. Clips arrive asynchronously from a platform-specific provider, and playback
 * starts in that callback on the object registered beforehand. Static flags gate playback and
 * volumes are kept here and pushed to live objects. LoadValues restores the settings from
 * SaveManager and starts the main theme, and SaveSoundSet writes them back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundController : SSingleton<SoundController> 
{
	private const float MUSIC_VOLUME_MULTIPLIER = 0.8f;

	public const float DEFAULT_FADE_TIME = 0.5f;

	IAudioClipsProvider mClipProvider;

	/// <summary>
	/// Maps sender to clip name to sound object, with at most one object per pair. A request for a
	/// name still registered under the same sender is ignored until that object removes itself.
	/// </summary>
	Dictionary<object, Dictionary<string, SoundObjectSnd>> mCurSounds = new Dictionary<object, Dictionary<string, SoundObjectSnd>>();
	Dictionary<string, SoundObjectMus> mCurMusic = new Dictionary<string, SoundObjectMus>();

	// CrossPromo proxy music hacks
	List<string> audioClipsCalledThisFrame = new List<string>();
	
	/// <summary>
	/// _canPlaySounds holds the user setting and the override follows application focus;
	/// CanPlaySounds needs both to be true.
	/// </summary>
	private static bool _canPlaySounds;
	private static bool _canPlaySoundsOverride = true;
	public static bool CanPlaySounds 
	{
		get { return _canPlaySounds && CanPlaySoundsOverride; }
		private set { _canPlaySounds = value; } 
	}

	public static bool CanPlaySoundsOverride { get { return _canPlaySoundsOverride; } set { _canPlaySoundsOverride = value; } }

	public static bool CanPlayMusic { get; private set; }

	float mSoundVolume;
	public float SoundVolume { get { return mSoundVolume; } }

	float mMusicVolume;
	public float MusicVolume { get { return mMusicVolume; } }

	private void Awake()
	{
		SceneLoader.LevelLoadedAsync_Event += MuteAllMusicOnLoadScene;
		mClipProvider = PlatformSpecificFactory.GetAudioClipsProvider();
	}

	/// <summary>
	/// Called from SoundObjectSnd.StopSound. It drops the dictionary entry and then destroys the
	/// object, and logs an error if the entry is already gone. The empty inner dictionary for the
	/// sender is kept.
	/// </summary>
	public static void RemoveSound(SoundObjectSnd soundObject)
	{

		if(SSingleton<SoundController>.Instance.mCurSounds.ContainsKey(soundObject.sender) &&
			SSingleton<SoundController>.Instance.mCurSounds[soundObject.sender].ContainsKey(soundObject.key))
			SSingleton<SoundController>.Instance.mCurSounds[soundObject.sender].Remove(soundObject.key);
		else
			Debug.LogError("Sound Controller->RemoveSound: Sound " + soundObject.key + " is not presented in dictionary");

		soundObject.gameObject.Destroy(0f);
	}

	public static void RemoveMusic(SoundObjectMus musicObject)
	{
		SSingleton<SoundController>.Instance.mCurMusic.Remove(musicObject.key);
	}

	public static void PlaySound(AudioClipName audioClipName)
	{
		PlaySound(audioClipName.ToString());
	}

	/// <summary>
	/// Each call passes a fresh sender object, so repeats of one name through this overload are
	/// limited only by the once-per-frame check, not by the per-sender dictionary.
	/// </summary>
	public static void PlaySound(string soundName)
	{
		SSingleton<SoundController>.Instance.fPlaySound(new object(), soundName, false, 1f);
	}

	public static void PlaySound(object sender, AudioClipName audioClipName, bool loopPlay = false, float volumeFactor = 1f)
	{
		if (audioClipName == AudioClipName.none)
		{
			return;
		}

		PlaySound(sender, audioClipName.ToString(), loopPlay, volumeFactor);
	}

	public static void PlaySound(object sender, string soundName, bool loopPlay = false, float volumeFactor = 1f)
	{
		if (string.IsNullOrEmpty(soundName))
			return;

		SSingleton<SoundController>.Instance.fPlaySound(sender, soundName, loopPlay, volumeFactor);
	}

	void fPlaySound(object sender, string soundName, bool loopPlay, float volumeFactor)
	{
		// CrossPromo: skips audios in same frame
		if (audioClipsCalledThisFrame.Contains(soundName))
			return;

		if (!SoundController.CanPlaySounds)
			return;

		// The name is recorded only after the CanPlaySounds check, so a blocked request does not
		// block a later one in the same frame.
		audioClipsCalledThisFrame.Add(soundName);

		if (!mCurSounds.ContainsKey(sender))
			mCurSounds.Add(sender, new Dictionary<string, SoundObjectSnd>());

		// The object is registered before the clip loads, so a repeat request during loading is
		// ignored. The callback looks the object up again by sender and name.
		if (!mCurSounds[sender].ContainsKey(soundName)) 
		{
			SoundObjectSnd soundObject = CreateSoundObject();
			mCurSounds[sender].Add(soundName, soundObject);
			mClipProvider.GetAudioClip(soundName, clip => 
			{
				mCurSounds[sender][soundName].PlaySound(sender, soundName, clip, loopPlay, volumeFactor);
			});

		}
	}

	public static void PlayMusic(AudioClipName audioClipName,bool throughScenes = true,bool loopPlay = true,bool fading = false)
	{
		PlayMusic(audioClipName.ToString(), throughScenes, loopPlay, fading);
	}

	public static void PlayMusic(string musicName, bool throughScenes, bool loopPlay = true, bool fading = false)
	{
		SSingleton<SoundController>.Instance.fPlayMusic(musicName, throughScenes, loopPlay, fading);
	}

	void fPlayMusic(string musicName, bool throughScenes, bool loopPlay, bool fading = false)
	{
		if (!SoundController.CanPlayMusic)
			return;

		// A track that is already present is started again only while it fades out. The music
		// object's PlaySound then cancels that fade.
		if (mCurMusic.ContainsKey(musicName) && !mCurMusic[musicName].IsStopping)
			return;

		if (!mCurMusic.ContainsKey(musicName)) 
			mCurMusic.Add(musicName, CreateMusicObject());

		mClipProvider.GetAudioClip(musicName, clip => 
		{   
			if (!fading)
				mCurMusic[musicName].PlaySound(musicName, clip, throughScenes, loopPlay);
			else
				mCurMusic[musicName].PlaySoundWithFade(musicName, clip, throughScenes, loopPlay);
		});
	}

	public static void StopSound(object sender, string soundName, bool fading = true)
	{
		// Does nothing when no controller instance exists.
		if(SSingleton<SoundController>.Exists) 
			SSingleton<SoundController>.Instance._StopSound(sender, soundName, fading);
	}

	public static void StopSound(object sender, AudioClipName soundName, bool fading = true)
	{
		StopSound(sender, soundName.ToString(), fading);
	}

	void _StopSound(object sender, string soundName, bool fading)
	{
		if(mCurSounds.ContainsKey(sender))
		{
			if(mCurSounds[sender].ContainsKey(soundName))
			{
				if(fading)
					mCurSounds[sender][soundName].StopSoundWithFade();
				else
					mCurSounds[sender][soundName].StopSound();
			}
		}   
	}

	public static void StopMusic(string musicName, bool fading = true)
	{
        if (SSingleton<SoundController>.Exists)
            SSingleton<SoundController>.Instance.fStopMusic(musicName, fading);
	}

	public static void StopMusic(AudioClipName musicName, bool fading = true)
	{
		StopMusic(musicName.ToString(), fading);
	}

	void fStopMusic(string musicName, bool fading)
	{
		// Returns when music is off; SwitchMusic(false) has already faded out all tracks.
		if (!SoundController.CanPlayMusic)
			return;

		if(mCurMusic.ContainsKey(musicName))
		{
			if (fading)
				mCurMusic[musicName].StopSoundWithFade(DEFAULT_FADE_TIME);
			else
				mCurMusic[musicName].StopSound();
		}
	}

	void MuteAllSounds()
	{
		// Sounds are copied into a list first, because each StopSound removes its entry from the
		// dictionaries being read.
		List<SoundObjectSnd> sndList = new List<SoundObjectSnd>();

		foreach(Dictionary<string, SoundObjectSnd> objs in mCurSounds.Values)
		{
			sndList.AddRange(objs.Values);
		}

		int sndListCount = sndList.Count;

		for(int i_snd = 0 ; i_snd < sndListCount ; i_snd++)
		{
			sndList[i_snd].StopSound();
		}
	}

	void MuteAllMusicOnLoadScene()
	{
		// Music keeps playing across the three listed transitions between AdventureScene and
		// WelcomeScene. Every other scene load fades out all music.
		if ((SceneLoader.PrevScene == Scenes.AdventureScene && SceneLoader.CurScene == Scenes.AdventureScene)
       		 || (SceneLoader.PrevScene == Scenes.AdventureScene && SceneLoader.CurScene == Scenes.WelcomeScene)
       	 	 || (SceneLoader.PrevScene == Scenes.WelcomeScene && SceneLoader.CurScene == Scenes.AdventureScene))
		{
			return;
		}

		MuteAllMusic();
	}

	void MuteAllMusic()
	{
		foreach(SoundObjectMus mus in mCurMusic.Values)
		{
			// Intensity 1 lowers the volume by 1 per second, so a track at 0.6 goes silent in
			// about 0.6 s and then destroys itself.
			mus.StopSoundWithFade(1f);
		}
	}
    
	/// <summary>
	/// Each live effect applies its own volume factor to this value in UpdateVolume.
	/// </summary>
	public void SetSoundVolume(float value)
	{
		mSoundVolume = value;

		foreach(Dictionary<string,SoundObjectSnd> objects in mCurSounds.Values)
		{
			foreach (SoundObjectSnd snd in objects.Values) 
			{
				snd.UpdateVolume(value);
			}
		}
	}

	public void SetMusicVolume(float value)
	{
		// The slider's value is stored as it is, as the settings show it back.
		mMusicVolume = value;

		foreach(SoundObjectMus music in mCurMusic.Values)
		{
			music.UpdateVolume(value);
		}
	}

	SoundObjectSnd CreateSoundObject()
	{
		GameObject newSound = new GameObject("SoundObject");
		newSound.AddComponent<AudioSource>();
		return newSound.AddComponent<SoundObjectSnd>();
	}

	/// <summary>
	/// Priority 0 is the highest AudioSource priority, so music is the last to be culled when
	/// voices run short.
	/// </summary>
	SoundObjectMus CreateMusicObject()
	{
		GameObject newSound = new GameObject("MusicObject");
		AudioSource newAudio = newSound.AddComponent<AudioSource>();
		newAudio.priority = 0;
		return newSound.AddComponent<SoundObjectMus>();
	}

	/// <summary>
	/// Only gates new sounds; effects already playing keep playing.
	/// </summary>
	public static void SwitchSounds(bool value)
	{
		if (CanPlaySounds != value) 
		{
			CanPlaySounds = value;
		}
	}

	/// <summary>
	/// Turning music off fades out and destroys every current track; turning it on starts nothing.
	/// </summary>
	public static void SwitchMusic(bool value)
	{
		if (CanPlayMusic != value) 
		{
			CanPlayMusic = value;

			if (!value)
				SSingleton<SoundController>.Instance.MuteAllMusic();

		}
	}

	/// <summary>
	/// Saves the raw _canPlaySounds, not CanPlaySounds, so the focus override is never persisted.
	/// </summary>
	public static void SaveSoundSet()
	{
		SaveManager.SaveSoundSet(new SoundSet() {
			CanPlayMusic = SoundController.CanPlayMusic,
			CanPlaySounds = SoundController._canPlaySounds,
			MusicVolume = SSingleton<SoundController>.Instance.mMusicVolume,
			SoundVolume = SSingleton<SoundController>.Instance.mSoundVolume
		});
	}

	private void Update()
	{
		// Resets the once-per-frame guard used by fPlaySound.
		audioClipsCalledThisFrame.Clear();
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		// CrossPromo: prevents sound from playing when in background opening from background
		CanPlaySoundsOverride = focusStatus;

		// CrossPromo: stops and unpause looped sounds
		foreach (var loopedSound in GetLoopedSounds())
		{
			// Only looping effects are paused or resumed; one-shot effects and music are left
			// alone.
			if (focusStatus)
			{
				if(loopedSound.isPaused)
					loopedSound.Unpause();
			}
			else
			{
				if(!loopedSound.isPaused)
					loopedSound.Pause();
			}
		}
	}

	// CrossPromo: returns infinite loop sounds
	private IEnumerable<SoundObjectSnd> GetLoopedSounds()
	{
		// Yields lazily from the live dictionaries; Pause and Unpause do not add or remove entries
		// while this is being enumerated.
		foreach (var clipsWithSender in mCurSounds)
		{
			foreach (var soundObject in clipsWithSender.Value)
			{
				if (soundObject.Value.isLooped)
				{
					yield return soundObject.Value;
				}
			}
		}
	}

	public void LoadValues()
	{
		// The fields and flags are set before PlayMusic because fPlayMusic checks CanPlayMusic and
		// a new music object reads MusicVolume in Awake.
		SoundSet soundSet = SaveManager.GetSoundSet();

		mSoundVolume = soundSet.SoundVolume;
		mMusicVolume = soundSet.MusicVolume;

		CanPlaySounds = soundSet.CanPlaySounds;
		CanPlayMusic = soundSet.CanPlayMusic;

		PlayMusic(AudioClipName.main_theme,true,true,false);
	}
}
