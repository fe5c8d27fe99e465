// Stand-in for the Unity engine (headless): NavMesh, NavMeshAgent, NavMeshObstacle (straight-line paths on the ground).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }
    public enum NavMeshObstacleShape { Capsule = 0, Box = 1 }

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
        internal Vector3[] m_corners = new Vector3[0];
        public Vector3[] corners => (Vector3[])m_corners.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public int GetCornersNonAlloc(Vector3[] results) { int n = Math.Min(results.Length, m_corners.Length); Array.Copy(m_corners, results, n); return n; }
        public void ClearCorners() { m_corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        static readonly string[] s_areas = { "Walkable", "Not Walkable", "Jump" };
        public static int GetAreaFromName(string name) => Array.IndexOf(s_areas, name);
        public static int GetNavMeshLayerFromName(string name) => GetAreaFromName(name);
        public static float avoidancePredictionTime { get; set; } = 2f;
        public static int pathfindingIterationsPerFrame { get; set; } = 100;

        // The walkable ground under a point: the static colliders of layer "ground" below (searched from a little above), else y = 0.
        public static Vector3 Project(Vector3 p) =>
            new Vector3(p.x, Physics.GroundHeight(p + Vector3.up * 2f, null, -1, 1 << LayerMask.NameToLayer("ground"), out _), p.z);

        public static bool SamplePosition(Vector3 source, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            Vector3 g = Project(source);
            float d = Mathf.Abs(g.y - source.y);
            hit = new NavMeshHit { position = g, normal = Vector3.up, distance = d, mask = 1, hit = d <= maxDistance };
            if (!hit.hit) hit = new NavMeshHit { position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity), distance = float.PositiveInfinity };
            return d <= maxDistance;
        }
        public static bool CalculatePath(Vector3 source, Vector3 target, int areaMask, NavMeshPath path)
        {
            if (path == null) return false;
            path.m_corners = new[] { Project(source), Project(target) };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
        public static bool Raycast(Vector3 source, Vector3 target, out NavMeshHit hit, int areaMask)
        {
            Vector3 t = Project(target);
            hit = new NavMeshHit { position = t, normal = Vector3.zero, distance = Vector3.Distance(Project(source), t), mask = 1, hit = false };
            return false;
        }
        public static bool FindClosestEdge(Vector3 source, out NavMeshHit hit, int areaMask)
        {
            Vector3 p = Project(source);
            hit = new NavMeshHit { position = p, normal = Vector3.up, distance = 0f, mask = 1, hit = true };
            return true;
        }
        public static float GetAreaCost(int area) => 1f;
        public static void SetAreaCost(int area, float cost) { }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool updateUpAxis { get; set; } = true;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public int walkableMask { get => areaMask; set => areaMask = value; }
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool isStopped { get; set; }
        public bool pathPending => false;
        public bool isPathStale => false;
        public bool isOnOffMeshLink => false;
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public Vector3 velocity { get; set; }
        public Vector3 desiredVelocity { get; private set; }
        public NavMeshPathStatus pathStatus => hasPath ? m_path.status : NavMeshPathStatus.PathComplete;
        public bool hasPath => m_path != null && m_hasPath;
        NavMeshPath m_pathData = new NavMeshPath();
        bool m_hasPath; int m_owner;
        // A clone (Instantiate copies fields) starts without a path.
        NavMeshPath m_path
        {
            get
            {
                if (m_owner != GetInstanceID()) { m_owner = GetInstanceID(); m_pathData = new NavMeshPath(); m_hasPath = false; m_nextSet = false; velocity = Vector3.zero; }
                return m_pathData;
            }
        }
        Vector3 m_dest, m_next;
        bool m_nextSet;

        Vector3 Pos => m_path != null && m_nextSet && !updatePosition ? m_next : transform.position;
        public Vector3 nextPosition { get => Pos; set { _ = m_path; m_next = value; m_nextSet = true; if (updatePosition) transform.position = value; } }
        public Vector3 destination
        {
            get => hasPath ? m_dest : Pos;
            set => SetDestination(value);
        }
        public Vector3 pathEndPosition => hasPath ? m_dest : Pos;
        public Vector3 steeringTarget => hasPath ? m_dest : Pos;
        public NavMeshPath path { get { NavMeshPath p = new NavMeshPath(); p.m_corners = new[] { NavMesh.Project(Pos), m_dest }; p.status = m_path.status; return p; } set => SetPath(value); }
        public float remainingDistance
        {
            get
            {
                if (!hasPath) return 0f;
                Vector3 d = m_dest - NavMesh.Project(Pos);
                return d.magnitude;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            _ = m_path;
            m_dest = NavMesh.Project(target);
            m_hasPath = true;
            m_path.m_corners = new[] { NavMesh.Project(Pos), m_dest };
            m_path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
        public bool SetPath(NavMeshPath p)
        {
            _ = m_path;
            if (p == null || p.m_corners.Length == 0) { ResetPath(); return false; }
            m_path.m_corners = (Vector3[])p.m_corners.Clone();
            m_path.status = p.status;
            m_dest = p.m_corners[p.m_corners.Length - 1];
            m_hasPath = true;
            return true;
        }
        public bool CalculatePath(Vector3 target, NavMeshPath p) => NavMesh.CalculatePath(Pos, target, areaMask, p);
        public void ResetPath() { m_hasPath = false; m_path.ClearCorners(); velocity = Vector3.zero; desiredVelocity = Vector3.zero; }
        public void Stop() { isStopped = true; }
        public void Stop(bool stopUpdates) { isStopped = true; }
        public void Resume() { isStopped = false; }
        public bool Warp(Vector3 p)
        {
            Vector3 g = NavMesh.Project(p);
            transform.position = g;
            m_next = g; m_nextSet = false;
            ResetPath();
            return true;
        }
        public void Move(Vector3 offset) { _ = m_path; Vector3 p = NavMesh.Project(Pos + offset); if (updatePosition) transform.position = p; m_next = p; m_nextSet = !updatePosition; }
        public bool SamplePathPosition(int mask, float maxDistance, out NavMeshHit hit) { hit = new NavMeshHit { position = Pos, distance = remainingDistance, mask = 1 }; return false; }
        public bool FindClosestEdge(out NavMeshHit hit) => NavMesh.FindClosestEdge(Pos, out hit, areaMask);
        public bool Raycast(Vector3 target, out NavMeshHit hit) => NavMesh.Raycast(Pos, target, out hit, areaMask);
        public void CompleteOffMeshLink() { }
        public void ActivateCurrentOffMeshLink(bool a) { }

        private void Update()
        {
            _ = m_path;
            float dt = Time.deltaTime;
            Vector3 pos = Pos;
            if (!m_hasPath || dt <= 0f) { if (dt > 0f) velocity = Vector3.zero; return; }
            Vector3 to = m_dest - pos; to.y = 0f;
            float dist = to.magnitude;
            Vector3 dir = dist > 1e-5f ? to / dist : Vector3.zero;
            desiredVelocity = dist > stoppingDistance ? dir * speed : Vector3.zero;
            if (isStopped || dist <= Mathf.Max(stoppingDistance, 1e-4f))
            {
                float s = Mathf.MoveTowards(velocity.magnitude, 0f, acceleration * dt * 4f);
                velocity = isStopped ? velocity.normalized * s : Vector3.zero;
                if (isStopped && s > 0f) Step(pos, velocity * dt);
                return;
            }
            float cur = Mathf.MoveTowards(velocity.magnitude, speed, acceleration * dt);
            if (autoBraking && acceleration > 0f) cur = Mathf.Min(cur, Mathf.Sqrt(2f * acceleration * Mathf.Max(0f, dist - stoppingDistance)) + 0.01f);
            float stepLen = Mathf.Min(cur * dt, dist);
            velocity = dir * (stepLen / dt);
            Step(pos, dir * stepLen);
            if (updateRotation && dir.sqrMagnitude > 0f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), angularSpeed * dt);
        }
        void Step(Vector3 pos, Vector3 delta)
        {
            Vector3 p = NavMesh.Project(pos + delta);
            p.y += baseOffset;
            m_next = p;
            if (updatePosition) { transform.position = p; m_nextSet = false; } else m_nextSet = true;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
        public bool carveOnlyStationary { get; set; } = true;
        public float carvingMoveThreshold { get; set; } = 0.1f;
        public float carvingTimeToStationary { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public NavMeshObstacleShape shape { get; set; } = NavMeshObstacleShape.Capsule;
        public Vector3 velocity { get; set; }
    }
}
