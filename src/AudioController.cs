/*
 * Persistent audio object built by Create, with one looping music source and a child object that
 * gains a new AudioSource for each sound effect. Each Update, ClearSources destroys the finished
 * effect sources. The static PlaySound, LoopMusic and MuffleMusic forward to
 * Game.instance.audioController, so that reference must be set before they run, including the
 * LoopMusic call in Start. Music volume is 0.5 × track volume × a muffle factor that MuffleMusic
 * lowers and UpdaeMusicVolume restores.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public const float musicVolume = 0.5f;
	AudioSource musicSource;
	List<AudioSource> soundSources;
	GameObject soundsGO;
	float currentMusicVolume;
	float tempMusicVolume = 1f;
	float muffleDealy = 1f;
	float mufflespeed = 1f;

	void Start()
	{
		soundSources = new List<AudioSource> ();
		// The integer Range excludes its max, so track-1 through track-5.
		LoopMusic ("track-" + Random.Range (1, 6));
	}

	void Update()
	{
		ClearSources ();
		// Muting leaves the track playing, so it resumes in place when music is re-enabled.
		musicSource.mute = !Game.instance.IsMusic;
		UpdaeMusicVolume ();
	}

	/// <summary>
	/// Sources that have stopped playing are taken as finished. Removal happens in a
	/// second pass because the list cannot change during foreach.
	/// </summary>
	void ClearSources()
	{
		List<AudioSource> toRemove = new List<AudioSource> ();
		foreach(AudioSource source in soundSources)
		{
			if (!source.isPlaying) {
				toRemove.Add (source);
			}
		}
		foreach(AudioSource source in toRemove)
		{
			soundSources.Remove (source);
			Destroy (source);
		}
		toRemove.Clear ();
	}
		
	public static AudioController Create()
	{
		GameObject go = new GameObject ();
		DontDestroyOnLoad (go);
		go.name = "Audio controller";
		AudioController script = go.AddComponent<AudioController> ();
		script.Init ();
		return script;
	}

	void Init()
	{
		GameObject musicGO = new GameObject();
		musicGO.name = "Music Source";
		musicSource = musicGO.AddComponent<AudioSource> ();
		musicSource.loop = true;
		musicGO.transform.SetParent(transform);

		soundsGO = new GameObject ();
		soundsGO.name = "Audio Source";
		soundsGO.transform.SetParent(transform);
	}
		
	private AudioSource _PlaySound(string soundName, float volume = 1f)
	{
		// Returns null when sounds are off or the clip is missing, so callers must allow for null.
		if (!Game.instance.IsSound) {
			return null;
		}
		AudioClip clip = Resources.Load<AudioClip> ("Sounds/" + soundName);
		if (clip == null) {
			Debug.LogError ("AudioController PlaySound error: Sounds/" + soundName);
			return null;
		}
		// Each effect gets its own component on the shared object, so sounds overlap freely.
		AudioSource source = soundsGO.AddComponent<AudioSource>();
		source.volume = volume;
		source.clip = clip;
		source.Play ();
		soundSources.Add(source);
		return source;
	}

	public static AudioSource PlaySound(string sound, float volume = 1f)
	{
		return Game.instance.audioController._PlaySound (sound, volume);
	}

	private void _LoopMusic(string trackName, float volume = 1f)
	{
		AudioClip clip = Resources.Load<AudioClip> ("Music/" + trackName);
		if (clip == null) {
			Debug.LogError ("AudioController LoopMusic error: Music/" + trackName);
			return;
		}

		currentMusicVolume = volume;
		musicSource.Stop ();
		musicSource.clip = clip;
		musicSource.Play ();

		UpdaeMusicVolume ();
	}

	void UpdaeMusicVolume()
	{
		musicSource.volume = musicVolume * currentMusicVolume * tempMusicVolume;

		// The delay counts down first, then the factor rises by deltaTime / mufflespeed each
		// frame. It therefore takes mufflespeed seconds to go from 0 to 1, and is then pinned at
		// 1.
		if (muffleDealy > 0f) {
			muffleDealy -= Time.deltaTime;
		} else {
			if (tempMusicVolume < 1f) {
				tempMusicVolume += Time.deltaTime / mufflespeed;
			} else {
				tempMusicVolume = 1f;
			}
		}
	}

	void _MuffleMusic(float currentVolume = 0f, float muffleDealy = 1f, float mufflespeed = 1f)
	{
		tempMusicVolume = currentVolume;
		this.muffleDealy = muffleDealy;
		this.mufflespeed = mufflespeed;
	}

	public static void LoopMusic(string track, float volume = 1f)
	{
		Game.instance.audioController._LoopMusic (track, volume);
	}

	/// <summary>
	/// These defaults differ from the instance method's: with them, music is silent for 2 s, then
	/// ramps back up over 5 s.
	/// </summary>
	public static void MuffleMusic(float currentVolume = 0f, float dealy = 2f, float speed = 5f)
	{
		Game.instance.audioController._MuffleMusic (currentVolume, dealy, speed);
	}
}
