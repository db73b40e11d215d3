// Stand-in for the Unity engine (see README): the navigation mesh is one flat walkable floor; an agent walks straight to its destination.
using System;
using System.Linq;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public float stoppingDistance;
        public float radius = 0.5f;
        public int avoidancePriority = 50;
        public bool updateRotation = true;
        public bool isStopped;
        [NonSerialized] Vector3 m_Destination;
        [NonSerialized] bool m_HasPath;
        [NonSerialized] Vector3 m_Velocity;

        public Vector3 destination { get => m_Destination; set => SetDestination(value); }
        public bool hasPath => m_HasPath;
        /// <summary>
        /// Always false in this stub, and hasPath turns true as soon as SetDestination is called.
        /// Unity computes paths asynchronously, so in Unity pathPending can stay true for some
        /// frames after a new destination is set.
        /// </summary>
        public bool pathPending => false;
        public bool isOnNavMesh => isActiveAndEnabled;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 nextPosition => transform.position;
        public float remainingDistance => m_HasPath ? Flat(m_Destination - transform.position).magnitude : 0f;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }
        public void ResetPath() { m_HasPath = false; m_Velocity = Vector3.zero; }
        public void Move(Vector3 offset) { transform.position += Flat(offset); }
        public bool Warp(Vector3 position) { transform.position = position; m_HasPath = false; return true; }

        internal static void StepAll()
        {
            foreach (var a in Engine.Live<NavMeshAgent>().ToArray())
                if (a.isActiveAndEnabled) a.Step(Time.deltaTime);
        }

        void Step(float dt)
        {
            if (!m_HasPath)
            {
                if (m_Velocity.sqrMagnitude > 0f)
                {
                    transform.position += Flat(m_Velocity) * dt;
                    m_Velocity = Vector3.MoveTowards(m_Velocity, Vector3.zero, acceleration * dt);
                }
                return;
            }
            if (isStopped) { m_Velocity = Vector3.zero; return; }
            Vector3 to = Flat(m_Destination - transform.position);
            float dist = to.magnitude, step = speed * dt;
            if (dist <= Math.Max(step, stoppingDistance))
            {
                if (dist > stoppingDistance) transform.position += to;
                m_Velocity = Vector3.zero;
                return;
            }
            // Velocity jumps straight to full speed along a straight line to the destination.
            // Unlike Unity, acceleration, angularSpeed, avoidance and obstacles play no part while
            // a path is set.
            m_Velocity = to / dist * speed;
            transform.position += to / dist * step;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving;
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    public struct NavMeshHit
    {
        public Vector3 position;
        public float distance;
        public bool hit;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        // The floor is one flat walkable plane: every point has itself as its nearest point on the mesh.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, distance = 0f, hit = true };
            return true;
        }
    }
}
