// Stand-in of the engine, written for this program: audio clips and sources. No sound is
// played: a source keeps its settings and counts as playing for its clip's length (scaled by its pitch)
// in game time after Play, or until Stop when it loops.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }

		public int frequency { get; private set; }

		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		AudioClip () { }

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			if (frequency <= 0)
				throw new ArgumentException ("frequency must be positive");
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, spatialize;
		float m_Volume = 1f, m_Pitch = 1f;

		// Playback: position in the clip (seconds) at game time 'since'; a clone starts with a fresh one.
		class Run
		{
			public AudioSource owner;
			public bool playing;
			public float position, since;
		}

		Run m_Run;

		Run State {
			get {
				if (m_Run == null || m_Run.owner != this)
					m_Run = new Run { owner = this };
				return m_Run;
			}
		}

		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01 (value); } }

		public float pitch {
			get { return m_Pitch; }
			set {
				Run r = State;
				r.position = Position (r);
				r.since = Time.time;
				m_Pitch = value;
			}
		}

		float Position (Run r) { return r.playing ? r.position + (Time.time - r.since) * Mathf.Abs (m_Pitch) : r.position; }

		public bool isPlaying {
			get {
				if (!isActiveAndEnabled)
					return false;
				Run r = State;
				return r.playing && clip != null && (loop || Position (r) < clip.length);
			}
		}

		public void Play ()
		{
			if (!isActiveAndEnabled) {
				Debug.LogWarning ("Can not play a disabled audio source");
				return;
			}
			Run r = State;
			r.playing = true;
			r.position = 0f;
			r.since = Time.time;
		}

		public void Stop ()
		{
			Run r = State;
			r.playing = false;
			r.position = 0f;
		}
	}
}
