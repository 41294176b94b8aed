// Stand-in for the Unity engine API (UnityEngine.AI): the navigation mesh is the top of the static colliders, where
// there are any, and every point elsewhere. A NavMeshAgent moves straight toward its destination at its speed
// each frame (turning 120 degrees a second), its path's corners are its position and the destination, and
// NavMesh.SamplePosition answers the nearest point on that mesh.
using System.Linq;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] _corners = new Vector3[0];
        public Vector3[] corners => (Vector3[])_corners.Clone();
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The mesh is baked on the static solid colliders: the point goes to the top of the one nearest it in its
        /// column within maxDistance; with none there (open water, a scene without ground) it stays where it is.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            var position = sourcePosition;
            var ground = Physics.SphereCastAll(sourcePosition + Vector3.up * maxDistance, 0f, Vector3.down, maxDistance * 2f, Physics.AllLayers, QueryTriggerInteraction.Ignore)
                .Where(h => h.collider.gameObject.isStatic).OrderBy(h => Mathf.Abs(h.point.y - sourcePosition.y)).ToArray();
            if (ground.Length > 0) position = ground[0].point;
            hit = new NavMeshHit { position = position };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance, radius = 0.5f, height = 2f;
        public bool hasPath { get; private set; }
        public bool isOnNavMesh => isActiveAndEnabled;
        Vector3 _destination;

        public float remainingDistance => hasPath ? (_destination - transform.position).magnitude : 0f;
        public Vector3 desiredVelocity
        {
            get
            {
                if (!hasPath) return Vector3.zero;
                var d = _destination - transform.position;
                return d.magnitude <= Mathf.Max(stoppingDistance, 1e-4f) ? Vector3.zero : d.normalized * speed;
            }
        }

        public NavMeshPath path
        {
            get { var p = new NavMeshPath(); if (hasPath) p._corners = new[] { transform.position, _destination }; return p; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            _destination = target; hasPath = true;
            return true;
        }
        public void ResetPath() { hasPath = false; }
        public void Move(Vector3 offset) { transform.position += offset; }

        /// <summary>Called by the frame loop: one straight step toward the destination.</summary>
        void Update()
        {
            if (!hasPath || Time.deltaTime <= 0f) return;
            var pos = transform.position;
            var to = _destination - pos;
            float dist = to.magnitude;
            if (dist <= Mathf.Max(stoppingDistance, 1e-4f)) return;
            float step = Mathf.Min(speed * Time.deltaTime, dist - stoppingDistance);
            transform.position = pos + to / dist * step;
            var flat = new Vector3(to.x, 0f, to.z);
            if (flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), 120f * Time.deltaTime);
        }
    }
}
