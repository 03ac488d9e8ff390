// Stand-in of the engine, written for this program: the navigation namespace. The game's scripts name
// it in using lines only (no agent moves), so it holds just the agent's settings.
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance;
		public Vector3 destination;
	}
}
