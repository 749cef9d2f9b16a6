// Stand-in for Unity's navigation (UnityEngine.AI): the navmesh is everywhere, so an agent walks
// straight to its destination and every sampled point is on the mesh.
using UnityEngine;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }

        public static int GetNavMeshLayerFromName(string layerName) => 0;
    }

    public class NavMeshAgent : Behaviour, IEnginePart
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public int avoidancePriority = 50;
        public bool isStopped;
        [System.NonSerialized] Vector3? target;
        [System.NonSerialized] Vector3 moved;

        public Vector3 destination => target ?? transform.position;
        public Vector3 velocity => moved;
        public float remainingDistance => target.HasValue ? Flat(target.Value - transform.position).magnitude : 0;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        public bool SetDestination(Vector3 point)
        {
            target = point;
            return true;
        }

        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;

        void IEnginePart.Tick(float dt)
        {
            moved = Vector3.zero;
            if (isStopped || !target.HasValue) return;
            var to = Flat(target.Value - transform.position);
            float left = to.magnitude;
            if (left <= stoppingDistance || left < 1e-4f) return;
            float step = Mathf.Clamp(speed * dt, 0, left);
            moved = to.normalized * speed;
            transform.position += to.normalized * step;
        }
    }
}
