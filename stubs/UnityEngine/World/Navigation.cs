// Stand-in for the Unity engine (headless): NavMesh, NavMeshAgent, NavMeshObstacle (straight-line paths on the ground).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }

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
        public void ClearCorners() { m_corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
    }

    // The walkable surface is the top of the static colliders of layer "ground" (y = 0 where there are none);
    // every path is the straight line between its ends.
    public static class NavMesh
    {
        static readonly string[] s_areas = { "Walkable", "Not Walkable", "Jump" };
        public static int GetAreaFromName(string name) => Array.IndexOf(s_areas, name);

        internal static Vector3 Project(Vector3 p) =>
            new Vector3(p.x, Physics.GroundHeight(p + Vector3.up * 2f, null, -1, 1 << LayerMask.NameToLayer("ground"), out _), p.z);

        public static bool SamplePosition(Vector3 source, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            Vector3 g = Project(source);
            float d = Mathf.Abs(g.y - source.y);
            bool ok = d <= maxDistance;
            hit = ok ? new NavMeshHit { position = g, normal = Vector3.up, distance = d, mask = 1, hit = true }
                     : new NavMeshHit { position = Vector3.one * float.PositiveInfinity, distance = float.PositiveInfinity };
            return ok;
        }
        public static bool CalculatePath(Vector3 source, Vector3 target, int areaMask, NavMeshPath path)
        {
            if (path == null) return false;
            path.m_corners = new[] { Project(source), Project(target) };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public Vector3 velocity { get; set; }
        public Vector3 desiredVelocity { get; private set; }
        public NavMeshPathStatus pathStatus => hasPath ? m_path.status : NavMeshPathStatus.PathComplete;
        public bool hasPath => m_path != null && m_hasPath;

        NavMeshPath m_pathData = new NavMeshPath();
        bool m_hasPath, m_nextSet; int m_owner;
        Vector3 m_dest, m_next;
        // A clone (Instantiate copies fields) starts without a path.
        NavMeshPath m_path
        {
            get
            {
                if (m_owner != GetInstanceID()) { m_owner = GetInstanceID(); m_pathData = new NavMeshPath(); m_hasPath = false; m_nextSet = false; velocity = Vector3.zero; }
                return m_pathData;
            }
        }
        // the simulated position: the transform's, unless updatePosition is off
        Vector3 Pos => m_path != null && m_nextSet && !updatePosition ? m_next : transform.position;

        public Vector3 destination { get => hasPath ? m_dest : Pos; set => SetDestination(value); }

        public bool SetDestination(Vector3 target)
        {
            NavMeshPath p = m_path;
            m_dest = NavMesh.Project(target);
            m_hasPath = true;
            p.m_corners = new[] { NavMesh.Project(Pos), m_dest };
            p.status = NavMeshPathStatus.PathComplete;
            return true;
        }
        public void ResetPath() { m_path.ClearCorners(); m_hasPath = false; velocity = Vector3.zero; desiredVelocity = Vector3.zero; }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }
        public bool Warp(Vector3 p)
        {
            ResetPath();
            transform.position = NavMesh.Project(p);
            m_nextSet = false;
            return true;
        }

        private void Update()
        {
            _ = m_path;
            float dt = Time.deltaTime;
            if (dt <= 0f) return;
            Vector3 pos = Pos;
            if (!m_hasPath) { velocity = Vector3.zero; return; }
            Vector3 to = m_dest - pos; to.y = 0f;
            float dist = to.magnitude;
            Vector3 dir = dist > 1e-5f ? to / dist : Vector3.zero;
            desiredVelocity = dist > stoppingDistance ? dir * speed : Vector3.zero;
            if (isStopped || dist <= Mathf.Max(stoppingDistance, 1e-4f))
            {
                // stopped agents brake to a halt; arrived ones stand still
                float s = isStopped ? Mathf.MoveTowards(velocity.magnitude, 0f, acceleration * dt * 4f) : 0f;
                velocity = velocity.normalized * s;
                if (s > 0f) Step(pos, velocity * dt);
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
            m_next = NavMesh.Project(pos + delta);
            if (updatePosition) { transform.position = m_next; m_nextSet = false; } else m_nextSet = true;
        }
        private void OnDisable() { ResetPath(); }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
    }
}
