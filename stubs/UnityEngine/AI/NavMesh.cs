// Stand-in for UnityEngine.AI: the whole world is walkable; a NavMeshAgent walks its transform in a straight line
// toward its destination at its speed each frame, and paths are the straight segment from start to end.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        /// <summary>
        /// Unity also has PathPartial (1) between these; this stub leaves it out because its paths
        /// always reach the end.
        /// </summary>
        PathComplete = 0,
        PathInvalid = 2
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public struct OffMeshLinkData
    {
        public bool valid { get; internal set; }
        public Vector3 endPos { get; internal set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];

        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        internal void Set(Vector3 start, Vector3 end)
        {
            m_Corners = new[] { start, end };
            status = NavMeshPathStatus.PathComplete;
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Every point is on the navigation mesh: the nearest point is the position itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = areaMask, hit = true };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        private Vector3 m_Destination;
        private bool m_HasPath;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        /// <summary>
        /// Agents never avoid one another in this stub; radius, height and avoidancePriority are
        /// only stored, whereas Unity uses them for local avoidance.
        /// </summary>
        public int avoidancePriority { get; set; } = 50;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool updateUpAxis { get; set; } = true;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        public bool hasPath { get { return m_HasPath; } }
        /// <summary>
        /// In Unity this is true while a path is still being worked out after SetDestination; here
        /// the path is ready at once, so it is always false.
        /// </summary>
        public bool pathPending { get { return false; } }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public bool isOnOffMeshLink { get { return false; } }
        public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData(); } }
        public NavMeshPathStatus pathStatus { get; private set; } = NavMeshPathStatus.PathComplete;

        public Vector3 destination { get { return m_HasPath ? m_Destination : transform.position; } }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            m_Destination = target;
            m_HasPath = true;
            pathStatus = NavMeshPathStatus.PathComplete;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (!isOnNavMesh) return false;
            path.Set(transform.position, targetPosition);
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            if (!isOnNavMesh || path == null || path.m_Corners.Length == 0) return false;
            return SetDestination(path.m_Corners[path.m_Corners.Length - 1]);
        }

        public void ResetPath()
        {
            m_HasPath = false;
            velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void CompleteOffMeshLink() { }

        internal void Step(float deltaTime)
        {
            if (!isActiveAndEnabled || !m_HasPath || isStopped || !updatePosition || deltaTime <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 from = transform.position;
            // Unlike Unity's agent, this one moves at full speed with no acceleration, does not
            // stop short at stoppingDistance, and faces its motion at once instead of turning at
            // an angular speed.
            Vector3 to = Vector3.MoveTowards(from, m_Destination, speed * deltaTime);
            transform.position = to;
            velocity = (to - from) / deltaTime;
            Vector3 flat = new Vector3(to.x - from.x, 0f, to.z - from.z);
            if (updateRotation && flat.sqrMagnitude > 1E-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
