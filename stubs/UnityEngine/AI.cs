// Stand-in for the Unity engine (UnityEngine.AI): a navigation agent that moves only when told to (no path finding).
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public Vector3 destination;

        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public Vector3 nextPosition { get { return transform.position; } set { transform.position = value; } }

        // Puts the agent at newPosition at once.
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; destination = newPosition; return true; }
        public bool SetDestination(Vector3 target) { destination = target; return true; }
    }
}
