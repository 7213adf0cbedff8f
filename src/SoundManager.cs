/*
 * Plays game audio through five AudioSource channels that Awake adds to this object: effects,
 * smash, looping music, ambient and engine. Awake also keeps the root object across scene loads
 * and sets the static Instance, which many play methods check or route through. Named sounds are
 * looked up by clip name in a per-category array, and glass crashes are picked at random. Two
 * flags on DBMgr gate playback: sfxEnabled for effects, glass, engine and clicks, and musicEnabled
 * for music and ambient. Each channel holds one clip at a time, so a new request replaces what
 * that channel was playing.
 */
using UnityEngine;

/// <summary>
/// Sound manager.
/// 
/// derived from this thread:
/// http://forum.unity3d.com/threads/18254-Playing-Audio-SFX-in-C
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Holds the most recently awakened SoundManager and stays null until one has run Awake.
	/// </summary>
	public static SoundManager Instance;

	public AudioClip[] sfxSounds;
	public AudioClip[] musicSounds;
	public AudioClip[] glassSounds;
	public AudioClip[] ambientSounds;
	public AudioClip[] hitSounds;
	public AudioClip[] electronicClickDounds;
	public AudioClip[] slideSounds;
	public AudioClip[] engineSounds;
	
	public AudioSource sfxChannel;
	public AudioSource musicChannel;
	public AudioSource smashChannel;
	public AudioSource ambiantChannel;
	public AudioSource engineChannel;
	
	public float musicVol = 1.0f;
	public float sfxVol = 1.0f;

	private void Awake()
	{
		// The hierarchy root is preserved rather than this object alone, because DontDestroyOnLoad
		// applies to root objects.
		DontDestroyOnLoad( transform.root.gameObject );
		Instance = this;
		// These assignments replace the channel fields, so any AudioSource set in the inspector is
		// not the one these methods use.
		sfxChannel = gameObject.AddComponent<AudioSource>();
		smashChannel = gameObject.AddComponent<AudioSource>();
		musicChannel = gameObject.AddComponent<AudioSource>();
		ambiantChannel = gameObject.AddComponent<AudioSource>();
		engineChannel = gameObject.AddComponent<AudioSource>();
		sfxChannel.playOnAwake = false;
		smashChannel.playOnAwake = false;
		musicChannel.playOnAwake = false;
		// Music, ambient and engine loop until they are stopped, while effects and smash play
		// once.
		musicChannel.loop = true;
		ambiantChannel.loop = true;
		engineChannel.loop = true;
	}

	public void PlaySfx(string sfxName)
	{
		if( DBMgr.sfxEnabled == false )
		{
			return;
		}
		if(Instance == null)
		{
			Debug.LogWarning("Attempt to play a sound with no SoundManager in the scene");
		}
		else
		{
			Instance.PlaySound(sfxName, sfxSounds, sfxChannel, 1.0f);
		}

	}

	/// <summary>
	/// Plays the sound effect clip. To be used in tandem with pool managers.
	/// </summary>
	/// <param name="clip">Clip.</param>
	public void PlaySfx(AudioClip clip)
	{
		if( DBMgr.sfxEnabled == false )
		{
			return;
		}
		Instance.PlaySoundClip( clip, Instance.sfxChannel );

	}
	
	public void PlayRandomGlassCrash( float vol = 0.5f)
	{
		if( DBMgr.sfxEnabled == false )
		{
			return;
		}
		if(Instance == null)
		{
			Debug.LogWarning("Attempt to play a sound with no SoundManager in the scene");
		}
		else
		{
			Instance.PlayRandomOnChannel(Instance.glassSounds, Instance.smashChannel, vol);
		}
	}

	public void PlayMusic( string trackName, float vol = 0.5f)
	{
		// Early return if no music toggle.
		if( DBMgr.musicEnabled == false )
		{
			return;
		}
		if(Instance == null)
		{
			Debug.LogWarning("Attempt to play a sound with no SoundManager in the scene");
		}
		else
		{
			Instance.PlaySound(trackName, Instance.musicSounds, Instance.musicChannel, vol);
		}
	}
	
	public void PlayAmbient( string ambientName, float vol = 1.0f)
	{
		// early return if no music toggle.
		if( DBMgr.musicEnabled == false )
		{
			return;
		}
		if(Instance == null)
		{
			Debug.LogWarning("Attempt to play a sound with no SoundManager in the scene");
		}
		else
		{
			// The rewind and the volume change happen before the name check, so a null name still
			// resets the ambient channel's position and volume.
			ambiantChannel.time = 0.0f;
			ambiantChannel.volume = vol;
			if(ambientName != null)
			{
				Instance.PlaySound(ambientName, Instance.ambientSounds, Instance.ambiantChannel, vol);
			}
		}
	}

	public void PlayEngine( string engineName, float vol = 1.0f)
	{
		// early return if no sfx toggle.
		if( DBMgr.sfxEnabled == false )
		{
			return;
		}
		if(Instance == null)
		{
			return;
		}
		else
		{
			engineChannel.time = 0.0f;
			engineChannel.volume = vol;
			if(engineName != null)
			{
				// This call uses this instance's clips and channel rather than going through
				// Instance.
				this.PlaySound(engineName, engineSounds, engineChannel, vol);
			}
		}
	}

	/// <summary>
	/// All five channels are paused, not only music.
	/// </summary>
	public void PauseMusic()
	{
		sfxChannel.Pause();
		musicChannel.Pause();	
		smashChannel.Pause();
		ambiantChannel.Pause();
		engineChannel.Pause();
	}
	
	public void ResumeMusic()
	{
		sfxChannel.UnPause();
		musicChannel.UnPause();
		smashChannel.UnPause();
		ambiantChannel.UnPause();
		engineChannel.UnPause();
	}
	
	/// <summary>
	/// Only music and ambient stop, so effects and the engine keep playing.
	/// </summary>
	public void StopMusic()
	{
		musicChannel.Stop();
		ambiantChannel.Stop();
	}

	public void StopEngine()
	{
		engineChannel.Stop();
	}

	/// <summary>
	/// Searches the pool linearly by clip name and plays the first match. A null name returns
	/// silently, and a name with no match logs a warning. The pool and its entries must not be
	/// null.
	/// </summary>
	private void PlaySound(string soundName, AudioClip[] pool, AudioSource audioOut, float vol = 1.0f)
	{
		if (soundName == null) return;

		foreach( AudioClip a in pool )
		{
			if (a.name == soundName)
			{
				this.PlaySoundClip(a, audioOut, vol);
				return;
			}
		}
		Debug.LogWarning("No sound clip found with name " + soundName);
	}

	public void PlayRandomOnChannel(AudioClip[] pool, AudioSource audioOut, float vol = 1.0f)
	{
		if(pool == null || pool.Length == 0)
		{
			return;
		}

		// early return if no sfx toggle.
		if(DBMgr.sfxEnabled == false)
		{
			return;
		}
		// The integer overload of Random.Range excludes its maximum, so with 3 clips the index is
		// 0, 1 or 2.
		AudioClip a = pool[Random.Range(0,pool.Length)];
		if(a != null)
		{
			PlaySoundClip(a, audioOut, vol);
		}
	}

	public void PlayElectronicClickSfx( string clickName)
	{
		if(DBMgr.sfxEnabled == false)
		{
			return;
		}
		
		this.PlaySound(clickName, electronicClickDounds, sfxChannel);
	}

	public void PlaySlideSfx( string slideName)
	{
		if(DBMgr.sfxEnabled == false)
		{
			return;
		}

		this.PlaySound(slideName, slideSounds, sfxChannel);
	}

	private void PlaySoundClip(AudioClip clip, AudioSource audioOut, float vol = 1.0f)
	{
		audioOut.clip = clip;
		audioOut.volume = vol;
		if(audioOut != null)
		{
			audioOut.Play();
		}
	}
	
	/// <summary>
	/// UPdates the engine volume.
	/// </summary>
	/// <param name="value">Value.</param>
	public void UpdateEngineVolume(float value)
	{
		// This changes the engine channel's volume without restarting it; the next PlayEngine call
		// overwrites the value with its own vol.
		Instance.engineChannel.volume = value;
	}

	public void UpdateAmbientVolume(float value)
	{
		// This changes the ambient channel's volume while it plays; PlayAmbient later resets it.
		Instance.ambiantChannel.volume = value;
	}
}
