using System;
using UnityEngine;

/// <summary>
/// Provides an easy to use audio manager for music and effects.
/// Volumes are saved and loaded through ACEStorage.
/// </summary>
public class ACEAudio : ACEMonoSingleton<ACEAudio>, IStorable
{
	#region ...Music source...
	[SerializeField]
	private AudioSource m_MusicSource;
	public static AudioSource MusicSource
	{
		get 
		{
			// A missing source is made on the spot, so the null checks in the play methods below
			// are always true.
			if (Instance.m_MusicSource == null)
				Instance.m_MusicSource = Instance.CachedGameObject.AddComponent<AudioSource>();
			return Instance.m_MusicSource;
		}
	}
	#endregion

	#region ...Effect source...
	[SerializeField]
	private AudioSource m_EffectSource;
	public static AudioSource EffectsSource
	{
		get 
		{
			if (Instance.m_EffectSource == null)
				Instance.m_EffectSource = Instance.CachedGameObject.AddComponent<AudioSource>();
			return Instance.m_EffectSource;
		}
	}
	#endregion

	#region ...Amplifiers...
	[SerializeField]
	private float m_MusicAmplifier = 0.5f;

	[SerializeField]
	private float m_EffectsAmplifier = 0.5f;
	#endregion

	#region ...Volumes...
	// Music
	private float m_MusicVolume;
	public static float MusicVolume
	{
		get { return Instance.m_MusicVolume; }
		set
		{
			Instance.m_MusicVolume = value;
			// The stored volume is the user level and the source gets level times amplifier, e.g.
			// 0.8 * 0.5 = 0.4.
			MusicSource.volume = Instance.m_MusicAmplifier * value;
		}
	}

	// Effect
	private float m_EffectVolume;
	public static float EffectVolume
	{
		get { return Instance.m_EffectVolume; }
		set
		{
			Instance.m_EffectVolume = value;
			EffectsSource.volume = Instance.m_EffectsAmplifier * value;
		}
	}
	#endregion

	#region ...Previous track...
	// A pointer to the last track that was played (useful for crossfading)
	private AudioClip m_PreviousMusic = null;
	public static AudioClip PreviousMusic { get { return Instance.m_PreviousMusic; } }
	#endregion

	#region ...Accessors...
	/// <summary>
	/// Gets or sets the music time.
	/// </summary>
	/// <value>The music time.</value>
	public static float MusicTime
	{
		get { return MusicSource.time; }
		set
		{
			// Without a clip the time is forced to 0; otherwise it is clamped to between 0 and the
			// clip length.
			if (value < 0 || MusicSource.clip == null)
			{
				value = 0;
			}
			else if (value > MusicSource.clip.length)
			{
				value = MusicSource.clip.length;
			}
			MusicSource.time = value;
		}
	}

	/// <summary>
	/// Determines whether this music is playing.
	/// </summary>
	public static bool IsMusicPlaying { get { return MusicSource.isPlaying; } }

	/// <summary>
	/// Determines whether this effect is playing.
	/// </summary>
	public static bool IsEffectPlaying { get { return EffectsSource.isPlaying; } }
	#endregion

	#region ...Methods...
		#region ...Effect controller...
		/// <summary>
		/// Plays an efffect through EffectsSource.
		/// </summary>
		/// <param name="clip">The audio clip to play</param>
		public static void PlayEffect(AudioClip clip) { PlayEffect(clip, -1); }

		/// <summary>
		/// Plays an efffect through EffectsSource.
		/// </summary>
		/// <param name="clip">The audio clip to play</param>
		/// <param name="volume">The volume to play at, if negative, the previous volume will be used</param>
		public static void PlayEffect(AudioClip clip, float volume)
		{
			if (EffectsSource != null)
			{
				if (volume >= 0)
				{ EffectVolume = volume; }
				// PlayOneShot lets effects overlap; StopEffect stops all of them on this source
				// together.
				EffectsSource.PlayOneShot(clip);
			}
		}

		/// <summary>
		/// Stops the current effect
		/// </summary>
		public static void StopEffect()
		{
			if (EffectsSource != null)
			{
				EffectsSource.Stop();
			}
		}
		#endregion

		#region ...Music controller...
		/// <summary>
		/// Plays a piece of music
		/// </summary>
		/// <param name="clip">The music to play</param>
		public static void PlayMusic(AudioClip clip)
		{
			if (MusicSource != null)
			{
				Instance.m_PreviousMusic = MusicSource.clip;
				MusicSource.clip = clip;
				MusicSource.time = 0;
				// The source gets the user volume times the amplifier, as the MusicVolume setter gives.
				MusicSource.volume = MusicVolume * Instance.m_MusicAmplifier;
				MusicSource.Play();
			}
		}

		/// <summary>
		/// Stops the current MusicSource music
		/// </summary>
		public static void StopMusic()
		{
			if (MusicSource != null)
			{
				MusicSource.Stop();
			}
		}

		/// <summary>
		/// Fades one clip over to another.
		/// </summary>
		/// <param name="clip">The clip to swap to</param>
		/// <param name="duration">The time to fade the clips</param>
		public static void FadeInMusic(AudioClip clip, float duration)
		{
			if (MusicSource != null)
			{
				// Store a temp value to ensure a mute
				float targetVolume = MusicVolume * Instance.m_MusicAmplifier;
				Instance.m_PreviousMusic = MusicSource.clip;
				
				// If we've muted already, we can just update the volume instantly
				if (!MusicSource.isPlaying)
				{
					MusicSource.clip = clip;
					MusicSource.time = 0;
					MusicSource.Play();
					// When nothing is playing the new clip starts at the current source volume and
					// fades to the target over the whole duration.
					TweenVolume.Begin(Instance.CachedGameObject, duration, targetVolume);
				}
				
				// We have sound playing, fade out fast first, then fade in
				else
				{
					// Fade out
					UITweener tween = TweenVolume.Begin(Instance.CachedGameObject, duration * 0.5f, 0);

					// Swap clips, then fade in...
					EventDelegate.Set(tween.onFinished, () => 
					{
						MusicSource.clip = clip;
						MusicSource.time = 0;
						MusicSource.Play();
						TweenVolume.Begin(Instance.CachedGameObject, duration * 0.5f, targetVolume);
					}
					);
				}
			}
		}

		/// <summary>
		/// Fades out the current music
		/// </summary>
		/// <param name="duration">Duration.</param>
		public static void FadeMusicOut(float duration)
		{
			if (MusicSource != null)
			{
				// No need if not playing..
				if (!IsMusicPlaying)
					return;
				
				// Fade
				UITweener tween = TweenVolume.Begin(Instance.CachedGameObject, duration, 0);
				// Stopping only after the fade leaves the source at volume 0, so the next play
				// should set the volume again.
				EventDelegate.Set(tween.onFinished, () => 
				{
					MusicSource.Stop();
				}
				);
			}
		}

		/// <summary>
		/// Fades music to a target volume with optional end callback
		/// </summary>
		/// <param name="targetVolume">The target volume.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="onFinished">Callback to invoke when done</param>
		public static void FadeMusic(float targetVolume, float duration, System.Action onFinished = null)
		{
			// This tweens the source volume directly and leaves MusicVolume unchanged, so a later
			// save stores the level from before the fade.
			UITweener tween = TweenVolume.Begin(Instance.CachedGameObject, duration, targetVolume);
			EventDelegate.Set(tween.onFinished, () => 
			{
				if (onFinished != null)
					onFinished();
			}
				);
		}
		#endregion
	#endregion

	#region ...Unity methods...
	protected override void OnAwake()
	{
		// Base
		base.OnAwake();
		
		// Store volumes
		m_IsAwake = true;
		// The saved user volume is taken from the source's current volume, so the amplifier is
		// applied again on top of it.
		MusicVolume = MusicSource.volume;
		EffectVolume = EffectsSource.volume;

		// Register listeners for saving/laoding
		ACEStorage.RegisterSavingListener(OnSave);
		ACEStorage.RegisterLoadedListener(OnLoad);
	}
	
	// Special handling when changing application focus
	private bool m_IsAwake;
	/// <summary>
	/// On resume the music starts silent and fades back to its old level over half a second,
	/// instead of coming back at full volume.
	/// </summary>
	private void OnApplicationPause(bool isPaused)
	{
		if (!m_IsAwake)
			return;
		
		if (!isPaused)
		{
			// Before OnAwake this would hit an unset source, so m_IsAwake guards it.
			float curVolume = m_MusicSource.volume;
			m_MusicSource.volume = 0;
			FadeMusic(curVolume, 0.5f);
		}
	}
	#endregion

	#region ...Saving/loading defaults...
	/// <summary>
	/// Save routine, called by ACEStorage
	/// </summary>
	public void OnSave(string filename)
	{
		// Save volumes
		ACEStorage.SetValue<float>(EffectVolume, "EffectVolume", this);
		ACEStorage.SetValue<float>(MusicVolume, "MusicVolume", this);
	}
	
	/// <summary>
	/// Load routine, called by ACEStorage
	/// </summary>
	public void OnLoad(string filename)
	{
		// Ignore none-common files
		if (filename != ACEStorage.CommonStorageFilename)
			return;
		
		// Get volumes
		float volume = 1;
		if (ACEStorage.GetValue<float>("EffectVolume", this, out volume))
		{
			EffectVolume = volume;
		}
		if (ACEStorage.GetValue<float>("MusicVolume", this, out volume))
		{
			MusicVolume = volume;
		}
	}
	#endregion
}
