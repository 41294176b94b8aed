// Stand-in for the Unity engine API (UnityEngine.AI): there is no baked navigation mesh; every point is on it.
// A NavMeshAgent moves straight toward its destination at its speed each frame (turning at angularSpeed),
// its path's corners are its position and the destination, and NavMesh.SamplePosition returns the point given.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] _corners = new Vector3[0];
        public Vector3[] corners => (Vector3[])_corners.Clone();
        public int GetCornersNonAlloc(Vector3[] results) { int n = Mathf.Min(results.Length, _corners.Length); Array.Copy(_corners, results, n); return n; }
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { _corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static float avoidancePredictionTime = 2f;
        public static int pathfindingIterationsPerFrame = 100;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = areaMask, hit = true };
            return true;
        }
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path._corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition, normal = Vector3.up, distance = (targetPosition - sourcePosition).magnitude, mask = areaMask, hit = false };
            return false;
        }
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, mask = areaMask, hit = true };
            return true;
        }
        public static int GetAreaFromName(string areaName) => areaName == "Walkable" ? 0 : areaName == "Not Walkable" ? 1 : areaName == "Jump" ? 2 : -1;
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance, radius = 0.5f, height = 2f, baseOffset;
        public bool autoBraking = true, autoRepath = true, autoTraverseOffMeshLink = true, updatePosition = true, updateRotation = true, updateUpAxis = true;
        public int areaMask = NavMesh.AllAreas, avoidancePriority = 50, agentTypeID;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool isStopped { get; set; }
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public bool isPathStale => false;
        public bool isOnNavMesh => isActiveAndEnabled;
        public bool isOnOffMeshLink => false;
        public Vector3 velocity { get; set; }
        public NavMeshPathStatus pathStatus => hasPath ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
        Vector3 _destination;

        public Vector3 destination { get => hasPath ? _destination : transform.position; set => SetDestination(value); }
        public Vector3 nextPosition { get => transform.position; set { if (updatePosition) transform.position = value; } }
        public Vector3 steeringTarget => hasPath ? _destination : transform.position;
        public float remainingDistance => hasPath ? (_destination - transform.position).magnitude : 0f;
        public Vector3 desiredVelocity
        {
            get
            {
                if (!hasPath || isStopped) return Vector3.zero;
                var d = _destination - transform.position;
                return d.magnitude <= Mathf.Max(stoppingDistance, 1e-4f) ? Vector3.zero : d.normalized * speed;
            }
        }

        public NavMeshPath path
        {
            get { var p = new NavMeshPath(); if (hasPath) { p._corners = new[] { transform.position, _destination }; p.status = NavMeshPathStatus.PathComplete; } return p; }
            set => SetPath(value);
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            _destination = target; hasPath = true;
            return true;
        }
        public bool SetPath(NavMeshPath p)
        {
            var c = p._corners;
            if (c.Length == 0) { ResetPath(); return false; }
            return SetDestination(c[c.Length - 1]);
        }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath p) => NavMesh.CalculatePath(transform.position, targetPosition, areaMask, p);
        public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }
        public void Move(Vector3 offset) { transform.position += offset; }
        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;
        public bool SamplePathPosition(int areaMask, float maxDistance, out NavMeshHit hit) { hit = new NavMeshHit { position = transform.position, hit = false }; return false; }
        public bool FindClosestEdge(out NavMeshHit hit) => NavMesh.FindClosestEdge(transform.position, out hit, areaMask);

        /// <summary>Called by the frame loop: one straight step toward the destination.</summary>
        void Update()
        {
            if (!hasPath || isStopped || Time.deltaTime <= 0f) { velocity = Vector3.zero; return; }
            var pos = transform.position;
            var to = _destination - pos;
            float dist = to.magnitude;
            if (dist <= Mathf.Max(stoppingDistance, 1e-4f)) { velocity = Vector3.zero; return; }
            float step = Mathf.Min(speed * Time.deltaTime, dist - stoppingDistance);
            var move = to / dist * step;
            velocity = move / Time.deltaTime;
            if (updatePosition) transform.position = pos + move;
            var flat = new Vector3(to.x, 0f, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
        }
    }
}
