// Stand-in of the engine, written for this program: the video player. Nothing is shown: it is only
// prepared (Prepare), which has nothing to load.
namespace UnityEngine.Video
{
	public class VideoPlayer : Behaviour
	{
		public void Prepare ()
		{
		}
	}
}
