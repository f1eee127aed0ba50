/*
 * Runs a single audio manager that persists across scene loads, keeps one AudioListener on its own
 * object and plays music and button sounds. It plays them through a pool of AudioSources on the
 * listener it finds. Music sources are marked by ignoreListenerVolume, which lets SetMusicVolume
 * and IsMusicPlaying tell them apart from one-shot sources. Sound volume goes through the global
 * listener volume instead, which music sources ignore. Start calls InitAudioListener before
 * checking for music, so the pool is built on this object.
 */
using UnityEngine;

public class UIPT_PRO_SoundController : MonoBehaviour
{
	static UIPT_PRO_SoundController instance;
	public static UIPT_PRO_SoundController Instance
	{
		get
		{
			// This lazy lookup fills instance when it is read before any Awake has run, and keeps
			// that object across loads too.
			if ( instance == null )
			{
				instance = FindObjectOfType <UIPT_PRO_SoundController> ();
				DontDestroyOnLoad ( instance.gameObject );
			}
			return instance;
		}
	}

	//////////////////////////////////////

	public AudioClip m_Music;

	public AudioClip m_ButtonBack;
	public AudioClip m_ButtonClick;
	public AudioClip m_ButtonDisable;
	public AudioClip m_ButtonNo;
	public AudioClip m_ButtonPause;
	public AudioClip m_ButtonPlay;
	public AudioClip m_ButtonTab;
	public AudioClip m_ButtonYes;
	
	public int m_MaxAudioSource = 8;
	public float m_SoundVolume = 1.0f;
	public float m_MusicVolume = 1.0f;

	//////////////////////////////////////
	
	void Awake ()
	{
		// The first copy to wake becomes the instance. Any later copy still clears the other
		// listeners, then destroys its whole GameObject, leaving the original in charge.
		if ( instance == null )
		{
			instance = this;
			DontDestroyOnLoad ( this );
		}
		else if ( this != instance )
		{
			InitAudioListener ();
            Destroy(gameObject);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		InitAudioListener ();
		// Music is started only when no flagged source is already playing, so it is not started
		// twice.
		if ( !IsMusicPlaying () )
		{
			Play_Music ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	//////////////////////////////////////

	void InitAudioListener ()
	{
		AudioListener[] audioListeners = FindObjectsOfType <AudioListener> ();
		foreach ( AudioListener audioListener in audioListeners )
		{
			// Every listener whose object lacks this controller is destroyed, so the pool lookups
			// below land on this object's listener.
			if ( audioListener.gameObject.GetComponent<UIPT_PRO_SoundController>() == null )
			{
				Destroy ( audioListener );
			}
		}

		AudioListener mAudioListener = gameObject.GetComponent <AudioListener> ();
		if ( mAudioListener == null )
		{
			mAudioListener = gameObject.AddComponent <AudioListener> ();
		}

	}

	void PlayMusic ( AudioClip pAudioClip )
	{
		if ( pAudioClip == null ) return;

		AudioListener mAudioListener = FindObjectOfType <AudioListener> ();
		if ( mAudioListener != null )
		{
			bool mIsUsed = false;

			AudioSource[] audioSources = mAudioListener.gameObject.GetComponents <AudioSource> ();
			if ( audioSources.Length > 0 )
			{
				for (int index = 0; index < audioSources.Length; index++)
				{
					// The first idle source is reused. Setting loop and ignoreListenerVolume turns
					// it into a music source.
					if ( !audioSources [index].isPlaying )
					{
						audioSources [index].loop = true;
						audioSources [index].clip = pAudioClip;
						audioSources [index].ignoreListenerVolume = true;
						audioSources [index].playOnAwake = false;
						audioSources [index].Play ();
						
						mIsUsed = true;
						break;
					}
				}
			}
			
			// The pool is capped at 16 sources per listener object. For example, with 3 sources
			// all playing, a fourth is added; with 16 all busy, the clip is dropped silently.
			if ( !mIsUsed && audioSources.Length < 16 )
			{
				AudioSource mAudioSource = mAudioListener.gameObject.AddComponent <AudioSource> ();
				mAudioSource.rolloffMode = AudioRolloffMode.Linear;
				mAudioSource.loop = true;
				mAudioSource.clip = pAudioClip;
				mAudioSource.ignoreListenerVolume = true;
				mAudioSource.playOnAwake = false;
				mAudioSource.Play ();
			}
		}
	}

	void PlaySoundOneShot (AudioClip pAudioClip)
	{
		if ( pAudioClip == null )
		{
			return;
		}

		// Any sound requested during the first 1.5 seconds after a level loads is dropped.
		if ( Time.timeSinceLevelLoad < 1.5f )
		{
			return;
		}

		AudioListener mAudioListener = FindObjectOfType <AudioListener> ();
		if ( mAudioListener != null )
		{
			bool mIsUsed = false;
			
			AudioSource[] audioSources = mAudioListener.gameObject.GetComponents <AudioSource> ();
			if ( audioSources.Length > 0 )
			{
				for (int index = 0; index < audioSources.Length; index++)
				{
					if ( !audioSources [index].isPlaying )
					{
						audioSources [index].PlayOneShot ( pAudioClip );
						
						mIsUsed = true;
						break;
					}
				}
			}
			
			// As with music, a new source is added only when none is idle and fewer than 16 exist.
			if ( !mIsUsed && audioSources.Length < 16 )
			{
				AudioSource mAudioSource = mAudioListener.gameObject.AddComponent <AudioSource> ();
				mAudioSource.rolloffMode = AudioRolloffMode.Linear;
				mAudioSource.playOnAwake = false;
				
				mAudioSource.PlayOneShot ( pAudioClip );
			}
		}
	}

	//////////////////////////////////////

	public void SetMusicVolume ( float volume )
	{
		m_MusicVolume = volume;
		
		AudioListener mAudioListener = FindObjectOfType <AudioListener> ();
		if ( mAudioListener != null )
		{
			AudioSource[] audioSources = mAudioListener.gameObject.GetComponents <AudioSource> ();
			if ( audioSources.Length > 0 )
			{
				for ( int index = 0; index < audioSources.Length; index++ )
				{
					// Only flagged music sources take this volume. One-shot sources stay under the
					// global listener volume.
					if( audioSources[index].ignoreListenerVolume )
					{
						audioSources [index].volume = volume;
					}
				}
			}
		}
	}

	public bool IsMusicPlaying ()
	{
		AudioListener mAudioListener = FindObjectOfType <AudioListener> ();
		if ( mAudioListener != null )
		{	
			AudioSource[] audioSources = mAudioListener.gameObject.GetComponents <AudioSource> ();
			if ( audioSources.Length > 0 )
			{
				for (int index = 0; index < audioSources.Length; index++)
				{
					// Returns true as soon as any flagged music source is playing. Without a
					// listener or such a source, it returns false.
					if( audioSources[index].ignoreListenerVolume  && audioSources [index].isPlaying )
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	public void SetSoundVolume ( float volume )
	{
		m_SoundVolume = volume;
		// AudioListener.volume is global. It scales every source except music sources, which
		// ignore it.
		AudioListener.volume = volume;
	}
	
	//////////////////////////////////////
	
	public void Play_Music ()
	{
		PlayMusic (m_Music);
	}

	//////////////////////////////////////

	public void Play_SoundBack ()
	{
		PlaySoundOneShot (m_ButtonBack);
	}

	public void Play_SoundClick ()
	{
		PlaySoundOneShot ( m_ButtonClick );
	}

	public void Play_SoundDisable ()
	{
		PlaySoundOneShot (m_ButtonDisable);
	}

	public void Play_SoundNo ()
	{
		PlaySoundOneShot (m_ButtonNo);
	}

	public void Play_SoundPause ()
	{
		PlaySoundOneShot (m_ButtonPause);
	}

	public void Play_SoundPlay ()
	{
		PlaySoundOneShot (m_ButtonPlay);
	}

	public void Play_SoundTap ()
	{
		PlaySoundOneShot (m_ButtonTab);
	}

	public void Play_SoundYes ()
	{
		PlaySoundOneShot (m_ButtonYes);
	}
}
