using System.Collections;
using GalraLio.InspectorHelpers;
using UnityEngine;
using UnityEngine.AI;

namespace GalraLio.MyGym.View.NavigationHelpers
{
    /// <summary>
    /// [KSF-943] NavMesh agent wrapper with additional features:
    /// * explicitly sampling world position on NavMesh
    /// * handling off-mesh links with animation
    /// * automatic de-stuck behaviour
    /// * reduce avoidance priority while arrived
	/// * change radius while arrived to pass away
    /// </summary>
    [RequireComponent(typeof(NavMeshAgent))]
	[AddComponentMenu("Kingdom/View/Navigation Helpers/Navigation Controller")]
    public class NavigationController : MonoBehaviour
    {
        /// <summary>
        /// Enum describing possible modes of linked traversal.
        /// </summary>
        public enum LinkTraverseMode
        {
            Automatic = 0,
            Manual = 1,
            None = 2,
        }

        /// <summary>
        /// Enum describing possible navigation result values.
        /// </summary>
        public enum NavigationResult
        {
            Complete = 0,
            Failed = 1,
            Stuck = 2,
            NoNavMesh = 3,
        }

        /// <summary>
        /// Callback invoked on navigation update.
        /// </summary>
        public event System.Action onNavigationUpdate;

        /// <summary>
        /// Callback invoked on navigation complete.
        /// </summary>
        public event System.Action<NavigationResult> onNavigationComplete;

        /// <summary>
        /// Callback for getting avoidance priority delta for stopped actor. Delta returned
        /// is subtracted from initial avoidance priority of actor's navigation agent.
        /// **Note:** new avoidance priority is not actually set if returned delta value is 0
        /// (i.e. actor's navigation agent keeps its current avoidance priority).
        /// </summary>
        public System.Func<int> onGetStoppedAvoidanceDelta;

        /// <summary>
        /// Time to wait until real stop when already in proximity of destination.
        /// </summary>
        [SerializeField]
        [Tooltip("Time to wait until real stop when already in proximity of destination.")]
        protected float stoppingDecisionTime = 0.5f;

        /// <summary>
        /// Time range to use for measuring real passed distance and decide to go
        /// to 'stuck detection' state.
        /// </summary>
        [SerializeField]
        [Tooltip("Time range to use for measuring real passed distance and decide to go to 'stuck detection' state.")]
        protected float stuckDetectionTime = 0.333f;

        /// <summary>
        /// Time passed in a stuck detected state after which actor tries
        /// to pass by reducing its radius.
        /// </summary>
        [SerializeField]
        [Tooltip("Time passed in a stuck detected state after which actor tries to pass by reducing its radius.")]
        protected float stuckFixingTime = 0.5f;

        /// <summary>
        /// Time passed in a stuck detected state after which it's decided
        /// that actor is stuck forever and failed to navigate.
        /// </summary>
        [SerializeField]
        [Tooltip("Time passed in a stuck detected state after which it's decided that actor is stuck forever and failed to navigate.")]
        protected float stuckDecisionTime = 1.5f;

        /// <summary>
        /// Percentage (0..1) of navigation agent speed
        /// below which agent's velocity is starting to be treated as 'stuck'.
        /// </summary>
        [SerializeField]
        [Range(0.0f, 1.0f)]
        [Tooltip("Percentage (0..1) of navigation agent speed below which agent's velocity is starting to be treated as 'stuck'.")]
        protected float stuckDecisionVelocityFactor = 0.25f;

        /// <summary>
        /// Portion of passed time taken back off the stuck timer whenever a check window shows
        /// enough progress. With 0.75, a 0.333 s window of good movement removes 0.25 s.
        /// </summary>
        [SerializeField]
        [Range(0.0f, 1.0f)]
        protected float stuckDecisionTimeKnobackFactor = 0.75f;

        /// <summary>
        /// Percentage (0..1) of initial agent radius
        /// below which agent's radius is not reduced.
        /// </summary>
        [Tooltip("Percentage (0..1) of initial agent radius below which agent's radius is not reduced.")]
        [SerializeField]
        [Range(0.0f, 1.0f)]
        protected float stuckFixingMinAgentRadius = 0.25f;

        /// <summary>
        /// Rate of radius reducing speed per second of time passed
        /// in a 'stuck fixing state'
        ///
        /// (e.g. 0.5 means 'reduce radius by factor
        /// of 1/2 if staying in fixing state for 1 second').
        /// </summary>
		[Range(0.0f, 10.0f)]
        [Tooltip("Rate of radius reducing speed per second of time passed in a 'stuck fixing state'\n\n(e.g. 0.5 means 'reduce radius by factor of 1/2 if staying in fixing state for 1 second').")]
        [SerializeField]
        protected float stuckFixingRadiusChangeRate = 0.75f;

        /// <summary>
        /// Multiplier for agent's height to use as 'max distance'
        /// limiter to use in a call to NavMesh.SamplePosition().
        /// </summary>
        [Range(1.0f, 10.0f)]
        [Tooltip("Multiplier for agent's height to use as \'max distance\' limiter to use in a call to NavMesh.SamplePosition().")]
        [SerializeField]
        protected float sampleAreaMaxDistanceHeightMultiplier = 2.0f;

        /// <summary>
        /// Wether or not agent should be 'forcefully' put to Y up axis.
        /// </summary>
        [SerializeField]
        protected bool updateUpAxis = false;

        #region Private fields.

        /// <summary>
        /// A negative value means "no distance sample yet". DetectStuckCondition then starts a
        /// fresh measuring window instead of comparing.
        /// </summary>
        private float previousRemainingDistance = -1.0f;

        private NavMeshAgent navMeshAgent;
        private LinkTraverseMode linkTraverseMode;
        private IEnumerator linkTraverseJob;

        private int initialAvoidancePriority;
        private float initialAgentRadius;
        private float timePassedInProximity;
        private float timePassedInStuckDetectionState;
        private float stuckDecisionVelocity;
        private float stuckDetectionTimeLeft;

        #endregion Private fields.

#region Properties

        /// <summary>
        /// Gets current velocity of the agent.
        /// </summary>
        public Vector3 velocity { get { return (navMeshAgent != null) ? navMeshAgent.velocity : Vector3.zero; } }

#endregion Properties

#region Unity callbacks
        
        private void Awake()
        {
            navMeshAgent = GetComponent<NavMeshAgent>();
            // The initial priority and radius are captured once. StopMovement and NavigateCommon
            // always restore from these, so later edits made in the inspector at runtime are
            // overwritten.
            initialAvoidancePriority = navMeshAgent.avoidancePriority;
            initialAgentRadius = navMeshAgent.radius;
            // The starting link mode mirrors the agent's setting. NavigateCommon replaces it on
            // each navigation start.
            linkTraverseMode = navMeshAgent.autoTraverseOffMeshLink ? LinkTraverseMode.Automatic : LinkTraverseMode.Manual;
        }

        void Start()
        {
            // The up-axis setting is applied once. The component is left enabled, so that a
            // navigation started before Start goes on; an idle Update disables it.
            if ((navMeshAgent != null))
            {
                navMeshAgent.updateUpAxis = updateUpAxis;
            }
        }

        void Update()
        {
            if ((navMeshAgent == null) || !navMeshAgent.isOnNavMesh)
            {
                // StopMovement disables this component. The NoNavMesh callback therefore fires
                // once, not every frame.
                StopMovement();

                Debug.LogWarning("Missing NavMeshAgent or not on NavMesh, stopping!");

                if (onNavigationComplete != null) {
                    onNavigationComplete(NavigationResult.NoNavMesh);
                }

                return;
            }

            // In Manual mode the link is crossed by TraverseLinkLinear. The stuck and arrival
            // checks are skipped for the whole crossing, so slow link movement cannot be judged
            // stuck.
            if (linkTraverseMode == LinkTraverseMode.Manual && navMeshAgent.isOnOffMeshLink) {
                OffMeshLinkData link = navMeshAgent.currentOffMeshLinkData;
                if (link.valid) {
                    // The job is started once per link. The coroutine clears linkTraverseJob when
                    // it completes the link.
                    if (linkTraverseJob == null) {
                        linkTraverseJob = TraverseLinkLinear(navMeshAgent.currentOffMeshLinkData.endPos + Vector3.up * navMeshAgent.baseOffset);
                        StartCoroutine(linkTraverseJob);
                    }

                    if (onNavigationUpdate != null) {
                        onNavigationUpdate();
                    }

                    return;
                }
            }

            bool hasPath = navMeshAgent.hasPath;
            bool pathPending = navMeshAgent.pathPending;

            // This is straight-line distance to the destination, not path length. A winding path
            // can read close while still far along the path.
            float remainingDistance = Vector3.Distance(navMeshAgent.destination, transform.position);

            if (hasPath &&
                !pathPending &&
                (remainingDistance <= navMeshAgent.stoppingDistance)
            ) {
                 // Arrival is accepted only after staying within stoppingDistance for
                 // stoppingDecisionTime, so brief overshoots near the target do not end
                 // navigation.
                 timePassedInProximity += Time.deltaTime;
            } else {
                 timePassedInProximity = 0.0f;
            }

            // Stuck detection runs only while a computed path exists, so pending path requests
            // never count as stuck time.
            bool isStuck = hasPath &&
                           !pathPending &&
                           DetectStuckCondition(remainingDistance);

            if (isStuck ||
                (timePassedInProximity >= stoppingDecisionTime) ||
                (!hasPath && !pathPending)
            ) {
                // Path status is read before StopMovement, because ResetPath clears the path.
                NavMeshPathStatus status = navMeshAgent.pathStatus;

                StopMovement();

                if (onNavigationComplete != null) {
                    // Stuck takes precedence. Otherwise an incomplete path (partial or invalid)
                    // reports Failed even when the agent stopped in proximity. Ending with no path
                    // and no request also reports whatever status the agent then holds.
                    onNavigationComplete((isStuck || status != NavMeshPathStatus.PathComplete)
                                         ? (!isStuck ? NavigationResult.Failed : NavigationResult.Stuck)
                                         : NavigationResult.Complete
                    );
                }
            } else {
                if (hasPath && !pathPending) {
                    if (onNavigationUpdate != null) {
                        onNavigationUpdate();
                    }
                }
            }
        }

#endregion Unity callbacks

        /// <summary>
        /// Starts navigation to specified destination point.
        /// </summary>
        /// <param name="destination">Destination point to navigate to.</param>
        /// <param name="speed">Speed of navigation.</param>
        /// <param name="linkTraverseMode">Link traversal mode.</param>
        /// <param name="priorityDelta">Navigation priority delta.</param>
        /// <param name="areaMask">Area mask for path navigation.</param>
        /// <returns>Navigation result.</returns>
        public NavigationResult StartNavigation(Vector3 destination, float speed, LinkTraverseMode linkTraverseMode, int priorityDelta, int areaMask)
        {
            if (navMeshAgent != null) {
                NavigateCommon(speed, linkTraverseMode, priorityDelta, areaMask);

                // Complete here means the request was accepted, not that the agent arrived.
                // Arrival is reported later through onNavigationComplete.
                if (navMeshAgent.SetDestination(destination))
                {
                    return NavigationResult.Complete;
                }
                else
                {
                    // When SetDestination fails on the mesh, movement is stopped. When the agent
                    // is off the mesh, the component is left enabled, so the next Update reports
                    // NoNavMesh.
                    if (navMeshAgent.isOnNavMesh) {
                        Debug.LogWarningFormat("Name: {0}. Failed to set destination. Destination: {1}, Priority delta: {2}.", name, destination, priorityDelta);
                        StopMovement();
                        return NavigationResult.Failed;
                    }  else {
                        Debug.LogErrorFormat("Name: {0}. Failed to set destination. Destination: {1}, Priority delta: {2}. Not on NavMesh!", name, destination, priorityDelta);
                        return NavigationResult.NoNavMesh;
                    }
                }
            }

            return NavigationResult.Failed;
        }

        /// <summary>
        /// Starts navigation to specified destination point.
        /// </summary>
        /// <param name="path">Path to navigate by.</param>
        /// <param name="speed">Speed of navigation.</param>
        /// <param name="linkTraverseMode">Link traversal mode.</param>
        /// <param name="priorityDelta">Navigation priority delta.</param>
        /// <param name="areaMask">Area mask for path navigation.</param>
        /// <returns>Navigation result.</returns>
        public NavigationResult StartNavigation(NavMeshPath path, float speed, LinkTraverseMode linkTraverseMode, int priorityDelta, int areaMask)
        {
            if (navMeshAgent != null) {
                NavigateCommon(speed, linkTraverseMode, priorityDelta, areaMask);

                if (navMeshAgent.SetPath(path))
                {
                    return NavigationResult.Complete;
                }
                else
                {
                    if (navMeshAgent.isOnNavMesh) {
                        // The last corner is guarded because a failed or empty path may have no
                        // corners.
                        Debug.LogWarningFormat("Name: {0}. Failed to set navigation path: Path last corner: {1}, Status: {2}, Priority delta: {3}.", name, (path.corners == null || path.corners.Length <= 0) ? "<empty>" : path.corners[path.corners.Length - 1].ToString(), path.status, priorityDelta);
                        StopMovement();
                        return NavigationResult.Failed;
                    }  else {
                        Debug.LogWarningFormat("Name: {0}. Failed to set navigation path: Path last corner: {1}, Status: {2}, Priority delta: {3}. Not on NavMesh!", name, (path.corners == null || path.corners.Length <= 0) ? "<empty>" : path.corners[path.corners.Length - 1].ToString(), path.status, priorityDelta);
                        return NavigationResult.NoNavMesh;
                    }
                }
            }

            return NavigationResult.Failed;
        }

        /// <summary>
        /// Tries to get nearest point on navmesh near specified world position.
        /// </summary>
        /// <param name="sourcePosition">Position to find nearest point on navmesh for.</param>
        /// <param name="hit">Found nearest hit information.</param>
        /// <returns>true of nearest point is found, false otherwise.</returns>
        public bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit)
        {
            if (navMeshAgent != null)
            {
                // The search radius scales with agent height, so with multiplier 2 a 1.8 tall
                // agent samples within 3.6 units.
                return NavMesh.SamplePosition(sourcePosition, out hit,
                                              navMeshAgent.height * sampleAreaMaxDistanceHeightMultiplier,
                                              navMeshAgent.areaMask);
            }

            hit = default(NavMeshHit);
            return false;
        }

        /// <summary>
        /// Tries to get nearest point on navmesh near specified world position.
        /// </summary>
        /// <param name="sourcePosition">Position to find nearest point on navmesh for.</param>
        /// <param name="maxDistance">Maximum distance to find nearest point on navmesh within.</param>
        /// <param name="hit">Found nearest hit information.</param>
        /// <returns>true of nearest point is found, false otherwise.</returns>
        public bool SamplePosition(Vector3 sourcePosition, float maxDistance, out NavMeshHit hit)
        {
            if (navMeshAgent != null)
            {
                return NavMesh.SamplePosition(sourcePosition, out hit,
                                              maxDistance,
                                              navMeshAgent.areaMask);
            }

            hit = default(NavMeshHit);
            return false;
        }

        /// <summary>
        /// Changes navigation destination to specified one.
        /// </summary>
        /// <param name="destination">Destination.</param>
        /// <returns>true if destination has been changed, false otherwise.</returns>
        public bool ChangeDestination(Vector3 destination)
        {
            // This keeps the current speed, priority and stuck state. Only the target changes, and
            // it is refused while the agent is disabled.
            return (navMeshAgent != null) &&
                   navMeshAgent.enabled &&
                   navMeshAgent.SetDestination(destination);
        }

        /// <summary>
        /// Stops any navigation actor could currently have.
        /// </summary>
        public void StopMovement()
        {
            if (navMeshAgent != null) {
                if (navMeshAgent.enabled) {
                    // ResetPath is called only on an enabled agent, since it needs an active
                    // agent.
                    navMeshAgent.ResetPath();
                }

                // This is the stopped priority. When no callback is set it returns to the initial
                // value; a delta of 0 writes the same initial value. Lower values mean higher
                // avoidance importance, so a positive delta makes a stopped actor more important
                // to steer around.
                navMeshAgent.avoidancePriority = initialAvoidancePriority - (onGetStoppedAvoidanceDelta != null ? onGetStoppedAvoidanceDelta() : 0);

                if (navMeshAgent.radius != initialAgentRadius) {
                    navMeshAgent.radius = initialAgentRadius;
                }

                // Restores position sync in case a manual link crossing was interrupted with
                // updatePosition off.
                navMeshAgent.updatePosition = true;
            }

            if (linkTraverseJob != null) {
                StopCoroutine(linkTraverseJob);
                linkTraverseJob = null;
            }

            previousRemainingDistance = -1.0f;
            timePassedInProximity = timePassedInStuckDetectionState = 0.0f;
            // Disabling the component stops Update polling until NavigateCommon enables it again.
            enabled = false;
        }

        /// <summary>
        /// Sets new speed for agent.
        /// </summary>
        /// <param name="speed">Speed.</param>
        public void SetSpeed(float speed)
        {
            // Zero or negative speeds are ignored, so the agent keeps its previous speed.
            if (speed > Mathf.Epsilon) {
                navMeshAgent.speed = speed;
            }
        }

        /// <summary>
        /// Calculates path from current agent position and
        /// specified destination into calculated path object.
        /// </summary>
        /// <param name="destination">Destination.</param>
        /// <param name="areaMask">Area mask to use for calculations.</param>
        /// <param name="path">Calculated path.</param>
        /// <returns>true if path could be calculated, false otherwise.</returns>
        public bool CalculatePath(Vector3 destination, int areaMask, ref NavMeshPath path)
        {
            if (navMeshAgent != null) {
                if (path == null) {
                    path = new NavMeshPath();
                }

                // The agent's mask and enabled state are borrowed only for this calculation and
                // restored afterwards. An areaMask of 0 means "use the agent's own mask".
                int initialAreaMask = navMeshAgent.areaMask;
                bool initialEnabled = navMeshAgent.enabled;

                if (areaMask != 0) {
                    navMeshAgent.areaMask = areaMask;
                }
                // The agent must be enabled for CalculatePath. It is re-disabled afterwards if it
                // was disabled before.
                navMeshAgent.enabled = true;

                bool result = navMeshAgent.CalculatePath(destination, path);

                if (areaMask != 0) {
                    navMeshAgent.areaMask = initialAreaMask;
                }
                navMeshAgent.enabled = initialEnabled;

                return result;
            }

            return false;
        }

        /// <summary>
        /// Teleports actor to specified position.
        /// </summary>
        /// <param name="worldPosition">World position.</param>
        /// <returns>true if teleport was sucessful, false otherwise.</returns>
        public bool TeleportTo(Vector3 worldPosition)
        {
            if (navMeshAgent != null) {
                bool result = navMeshAgent.Warp(worldPosition);
                // StopMovement runs even when Warp fails, so any ongoing navigation always ends on
                // teleport.
                StopMovement();
                return result;
            }

            return false;
        }

        /// <summary>
        /// Starts navigation process with some common parameters.
        /// </summary>
        /// <param name="speed">Speed.</param>
        /// <param name="linkTraverseMode">Link traversal mode.</param>
        /// <param name="priorityDelta">Navigation priority delta.</param>
        /// <param name="areaMask">Area mask.</param>
        private void NavigateCommon(float speed, LinkTraverseMode linkTraverseMode, int priorityDelta, int areaMask)
        {
            if (speed > Mathf.Epsilon) {
                navMeshAgent.speed = speed;
            }

            this.linkTraverseMode = linkTraverseMode;

            navMeshAgent.autoTraverseOffMeshLink = this.linkTraverseMode == LinkTraverseMode.Automatic;
            // A positive priorityDelta lowers the priority value while moving. Values outside
            // 0..99 are handled by the agent.
            navMeshAgent.avoidancePriority = initialAvoidancePriority - priorityDelta;
            navMeshAgent.radius = initialAgentRadius;
            // The stuck threshold follows the speed in effect after the update above. At speed 4
            // and factor 0.25, progress under 1 unit/s counts as stuck.
            stuckDecisionVelocity = stuckDecisionVelocityFactor * navMeshAgent.speed;

            previousRemainingDistance = -1.0f;
            timePassedInProximity = timePassedInStuckDetectionState = 0.0f;

            // The component is enabled before the agent, so Update resumes this frame. An areaMask
            // of 0 keeps the agent's current mask.
            enabled = true;
            if (areaMask != 0) {
                navMeshAgent.areaMask = areaMask;
            }
            navMeshAgent.enabled = true;

            navMeshAgent.updatePosition = true;
        }

        /// <summary>
        /// Detects agent 'stuck' in a navigation.
        /// </summary>
        /// <param name="remainingDistance">Remaining distance.</param>
        /// <returns>true if agent is considered stuck, false otherwise.</returns>
        private bool DetectStuckCondition(float remainingDistance)
        {
            bool isStuck = false;
            float dt = Time.deltaTime;

            // Any zero timing setting, or a zero-length frame, turns stuck handling off entirely.
            // The radius is then left as it is.
            if (stuckDecisionVelocity > 0.0f &&
                stuckDecisionTime > 0.0f &&
                stuckDetectionTime > 0.0f  &&
                dt > Mathf.Epsilon
            ) {
                if (previousRemainingDistance < 0.0f) {
                    previousRemainingDistance = remainingDistance;
                    stuckDetectionTimeLeft = stuckDetectionTime;
                } else {
                    if (stuckDetectionTimeLeft > 0.0f) {
                        stuckDetectionTimeLeft -= dt;
                    } else {
                        // This window is slightly longer than stuckDetectionTime, because the
                        // timer overshoots below zero by part of a frame.
                        float passedTime = (stuckDetectionTime - stuckDetectionTimeLeft);
                        // This is the change in straight-line distance to the goal, not ground
                        // travelled. Walking around an obstacle at a constant distance therefore
                        // reads as stuck.
                        float velocity = System.Math.Abs(previousRemainingDistance - remainingDistance);

                        if ((velocity / passedTime) <= stuckDecisionVelocity) {
                            // Stuck time grows in whole windows, so with defaults it takes about 5
                            // slow windows (≈1.67 s) to reach 1.5 s.
                            timePassedInStuckDetectionState += passedTime;
                            if (timePassedInStuckDetectionState >= stuckDecisionTime) {
                                isStuck = true;
                            }
                        } else {
                            timePassedInStuckDetectionState = Mathf.Max(0.0f, timePassedInStuckDetectionState - passedTime * stuckDecisionTimeKnobackFactor);
                        }

                        previousRemainingDistance = remainingDistance;
                        stuckDetectionTimeLeft = stuckDetectionTime;
                    }
                }

                if (timePassedInStuckDetectionState >= stuckFixingTime) {
                    // The radius shrinks linearly after stuckFixingTime, with a floor. At
                    // defaults, 1 s past fixing gives 1 − 0.75 = 0.25, which is the same as the
                    // 0.25 minimum.
                    float newRadius = initialAgentRadius * System.Math.Max(stuckFixingMinAgentRadius, 1.0f - (timePassedInStuckDetectionState - stuckFixingTime) * stuckFixingRadiusChangeRate);

                    if (newRadius != navMeshAgent.radius) {
                        navMeshAgent.radius = newRadius;
                    }
                } else {
                    // The full radius comes back as soon as stuck time falls below the fixing
                    // threshold.
                    if (initialAgentRadius != navMeshAgent.radius) {
                        navMeshAgent.radius = initialAgentRadius;
                    }
                }
            }

            return isStuck;
        }

        /// <summary>
        /// Coroutine to traverse current active navmesh link in a linear way.
        /// This is for better control than automatic link traversal one can achieve.
        /// </summary>
        /// <param name="endPos">End position of link traversal.</param>
        /// <returns></returns>
        private IEnumerator TraverseLinkLinear(Vector3 endPos)
        {
            // The transform is moved by hand, so the agent must stop driving position during the
            // crossing.
            navMeshAgent.updatePosition = false;

            // The crossing finishes within 20% of the agent radius of the link end. MoveTowards
            // never overshoots, so this loop ends whenever speed is positive.
            while ((Vector3.Distance(navMeshAgent.transform.position, endPos) > navMeshAgent.radius * 0.2f))
            {
                // The target is the link end plus baseOffset, so the transform lands at the height
                // the agent expects.
                navMeshAgent.transform.position = Vector3.MoveTowards(navMeshAgent.transform.position, endPos, navMeshAgent.speed * Time.deltaTime);
                yield return null;
            }

            navMeshAgent.CompleteOffMeshLink();
            navMeshAgent.updatePosition = true;

            linkTraverseJob = null;
        }
    }
}
