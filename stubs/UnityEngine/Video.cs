// Stand-in of the engine, written for this program: the video player. Nothing is shown: it keeps its
// settings, is prepared by Prepare (or Play) and counts as playing for its clip's length in game time
// after Play, or until Stop when it loops or has no clip.
namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
		public double length;
	}

	public class VideoPlayer : Behaviour
	{
		public delegate void EventHandler (VideoPlayer source);

		public VideoClip clip;
		public string url;
		public bool isLooping;
		public event EventHandler prepareCompleted;
		bool m_Prepared, m_Playing;
		float m_Start;

		public bool isPrepared { get { return m_Prepared; } }

		public bool isPlaying {
			get { return m_Playing && (isLooping || clip == null || Time.time - m_Start < clip.length); }
		}

		public double time { get { return isPlaying ? Time.time - m_Start : 0.0; } }

		public void Prepare ()
		{
			if (m_Prepared)
				return;
			m_Prepared = true;
			if (prepareCompleted != null)
				prepareCompleted (this);
		}

		public void Play ()
		{
			Prepare ();
			m_Playing = true;
			m_Start = Time.time;
		}

		public void Stop ()
		{
			m_Playing = false;
			m_Prepared = false;
		}
	}
}
