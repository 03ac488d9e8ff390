// Stand-in of the engine, written for this program: the navigation namespace. The game's scripts name
// it in using lines only (no agent moves), so it holds just the agent type.
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
	}
}
