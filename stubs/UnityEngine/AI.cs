// Stand-in for the Unity engine (UnityEngine.AI): a navigation agent that moves only when told to (no path finding).
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        // Puts the agent at newPosition at once.
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; return true; }
    }
}
