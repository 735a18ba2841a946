/*
 * Playback components created by SoundController: SoundObjectMus for music and SoundObjectSnd for
 * effects, each driving the AudioSource on its own GameObject. Both ignore the listener volume and
 * take their level from the controller's stored volumes. Fades run as coroutines that step the
 * volume by intensity times deltaTime each frame. Music ends by destroying its GameObject, which
 * unregisters it in OnDestroy. Effects end through SoundController.RemoveSound. Non-looping clips
 * poll isPlaying and clean up when they finish.
 */
using UnityEngine;
using System.Collections;

public class SoundObjectMus : MonoBehaviour
{

	private const float VOLUME_FACTOR = 0.75f;

	AudioSource _audio;
	string _key;

	public string key { get { return _key; } }
	/// <summary>
	/// True while FadeAndStop runs; fPlayMusic uses it to allow a fading track to be restarted.
	/// </summary>
	public bool IsStopping { get; set; }

	void Awake()
	{
		_audio = GetComponent<AudioSource>();
        _audio.ignoreListenerVolume = true;
        _audio.playOnAwake = false;
		_audio.volume = GetVolume();
        _audio.dopplerLevel = 0;
	}

	void OnDestroy()
	{
        if (SSingleton<SoundController>.Exists)
		    SoundController.RemoveMusic(this);
	}

	public void PlaySound(string key, AudioClip sound, bool throughScenes, bool loopPlay = false)
	{
		// Restarting during a fade-out cancels the fade and restores the full music level.
		if (IsStopping)
		{
			IsStopping = false;
			StopAllCoroutines();
			_audio.volume = GetVolume();
		}

		// Without throughScenes the track is destroyed with the scene, and OnDestroy then
		// unregisters it.
		if (throughScenes)
		    DontDestroyOnLoad(gameObject);

		_key = key;

		_audio.loop = loopPlay;
		_audio.clip = sound;
		_audio.Play();

		if (!loopPlay)
			StartCoroutine(AutoRemove());
	}

	public void PlaySoundWithFade(string key, AudioClip sound, bool throughScene, bool loopPlay = false, float intensity = 1.0f)
	{
		// A fade-out in progress is cancelled and the fade-in starts from the current level;
		// otherwise the fade-in starts from silence.
		if (IsStopping)
		{
			StopAllCoroutines();
			IsStopping = false;
		}
		else
		{
			_audio.volume = 0f;
		}
		
		PlaySound(key, sound, throughScene, loopPlay);
		StartCoroutine(FadeIn(GetVolume(), intensity));
	}

	IEnumerator FadeIn(float targetVolume, float intensity)
	{
		// Intensity is volume per second. At 1 the volume rises from 0 to a 0.6 target in about
		// 0.6 s, then snaps to the target.
		while (_audio.volume < targetVolume)
		{
			yield return null;
			_audio.volume += intensity * Time.deltaTime;
		}
		
		_audio.volume = targetVolume;
	}

	public void StopSound()
	{
		Destroy(gameObject);
	}

	public void StopSoundWithFade(float intensity = SoundController.DEFAULT_FADE_TIME)
	{
		StopAllCoroutines();
		IsStopping = true;
		StartCoroutine(FadeAndStop(intensity));
	}

	public void UpdateVolume(float value)
	{
		_audio.volume = value;
	}

	float GetVolume()
	{
		// For example, a stored music volume of 0.8 gives 0.6.
		return SSingleton<SoundController>.Instance.MusicVolume * VOLUME_FACTOR;
	}

	IEnumerator FadeAndStop(float intensity)
	{
		// At the default intensity of 0.5, a volume of 0.6 takes about 1.2 s to reach zero.
		while (_audio.volume > 0f)
		{
			_audio.volume -= intensity * Time.deltaTime;
			yield return null;
		}

		Destroy(gameObject);
	}

	IEnumerator AutoRemove()
	{
		while(_audio.isPlaying)
			yield return null;

		Destroy(gameObject);
	}
}


public class SoundObjectSnd : MonoBehaviour
{
	AudioSource _audio;
	/// <summary>
	/// Per-play multiplier applied on top of the controller's sound volume.
	/// </summary>
	float _volumeFactor;
	object _sender;
	string _key;

	public object sender { get { return _sender; } }
	public string key { get { return _key; } }

	bool _isLooped;

	public bool isLooped
	{
		get { return _isLooped; }
	}

	public bool isPaused { get; private set; }

	void Awake()
	{
		_audio = GetComponent<AudioSource>();
        _audio.ignoreListenerVolume = true;
        _audio.playOnAwake = false;
		_audio.volume = SSingleton<SoundController>.Instance.SoundVolume;
		// Survives scene loads; the object is removed only through StopSound and RemoveSound.
		DontDestroyOnLoad (this.gameObject);
	}

	public void PlaySound(object sender, string key, AudioClip sound, bool loopPlay, float volumeFactor)
	{
		_sender = sender;
		_isLooped = loopPlay;
		_key = key;

		_audio.loop = loopPlay;
		_audio.clip = sound;
		_volumeFactor = volumeFactor;
		// The volume from Awake is multiplied once. For example, a sound volume of 0.8 and a
		// factor of 0.5 give 0.4.
		_audio.volume *= _volumeFactor;
		_audio.Play();

		if (!loopPlay)
		{
			StartCoroutine(AutoReturn());
		}
	}

	public void StopSound()
	{
		StopAllCoroutines();
		_audio.Stop();
		
		SoundController.RemoveSound(this);
	}

	public void StopSoundWithFade(float intensity = 2f)
	{
		_isLooped = false; // Be sure that sound will be unsubscribed after fading
		
		StopAllCoroutines();
		StartCoroutine(FadeAndStop(intensity));
	}

	public void UpdateVolume(float value)
	{
		if(_audio != null)
			_audio.volume = value * _volumeFactor;
		else
			Debug.LogError("SoundObjectSnd->UpdateVolume: AudioSource with key " + _key + " is not specified");
	}

	IEnumerator FadeAndStop(float intensity)
	{
		yield return StartCoroutine(ChangeVolume(intensity, 0));
		StopSound();
	}

	/// <summary>
	/// Handle of the running pause or unpause fade, so the next call can stop it; it is cleared
	/// when the fade completes.
	/// </summary>
	IEnumerator ChangeVolumeCoroutine;

	public void Pause(float intensity = 2f)
	{
		if (ChangeVolumeCoroutine != null)
			StopCoroutine(ChangeVolumeCoroutine);

		isPaused = true;
		ChangeVolumeCoroutine = ChangeVolume(intensity, 0);
		StartCoroutine(ChangeVolumeCoroutine);
	}

	public void Unpause(float intensity = 2f)
	{
		if (ChangeVolumeCoroutine != null)
			StopCoroutine(ChangeVolumeCoroutine);

		// Resuming from a pause stops every other coroutine on this object before fading back in.
		if (isPaused)
			StopAllCoroutines();

		isPaused = false;
		StartCoroutine(ChangeVolume(intensity, SSingleton<SoundController>.Instance.SoundVolume));
	}

	IEnumerator ChangeVolume(float intensity, float targetVolume)
	{
		while (true)
		{
			// Once the gap is within one frame's step, the volume snaps to the target so the loop
			// ends exactly there.
			if (Mathf.Abs(_audio.volume - targetVolume) <= intensity * Time.deltaTime)
			{
				_audio.volume = targetVolume;
				break;
			}
			_audio.volume = Mathf.MoveTowards(_audio.volume, targetVolume, intensity * Time.deltaTime);
			yield return null;
		}
		ChangeVolumeCoroutine = null;
	}

	IEnumerator AutoReturn()
	{
		// Waits until a non-looping clip finishes and then unregisters and destroys the object.
		while(_audio.isPlaying)
			yield return null;

		StopSound();
	}
}
