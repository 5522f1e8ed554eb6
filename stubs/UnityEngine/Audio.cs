// Stands in for Unity's media and scene components: AudioSource, AudioClip, Camera, Collider,
// BoxCollider, ParticleEmitter, Texture2D. Nothing is rendered or heard; they keep their state.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		[SerializeField] float m_Length;
		public float length { get { return m_Length; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { m_Name = name, m_Length = (float)lengthSamples / frequency };
		}
	}

	/// Plays nothing: keeps clip, volume and a play position that advances with game time.
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		public float volume = 1f;
		public bool loop;
		bool m_Playing;
		float m_Offset;
		double m_StartedAt;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		float Elapsed
		{
			get
			{
				float t = m_Offset + (float)(EngineHost.s_Time - m_StartedAt);
				return loop && m_Clip != null && m_Clip.length > 0 ? t % m_Clip.length : t;
			}
		}
		public bool isPlaying { get { return m_Playing && m_Clip != null && (loop || Elapsed < m_Clip.length); } }
		public float time
		{
			get { return m_Playing ? Elapsed : m_Offset; }
			set { m_Offset = value; m_StartedAt = EngineHost.s_Time; }
		}
		public void Play() { m_Offset = m_Playing ? 0 : m_Offset; m_Playing = true; m_StartedAt = EngineHost.s_Time; }
		public void Stop() { m_Playing = false; m_Offset = 0; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class Camera : Behaviour
	{
		public int cullingMask = -1;
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	/// Legacy particles: nothing is drawn; keeps whether it emits.
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public void ClearParticles() { }
	}

	/// A blank texture of the given size: the screen is never drawn, so reading its pixels leaves it blank.
	public class Texture2D : Object
	{
		[SerializeField] int m_Width, m_Height;
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}
}
