// Stand-in for the Unity engine: Collider, BoxCollider, CharacterController, ControllerColliderHit and Physics (spheres, and boxes that stop controllers; no rigid bodies).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool enabled = true;

        internal bool Touches(Vector3 center, float reach)
        {
            return enabled && gameObject.IsLive && gameObject.activeInHierarchy && Distance(center) <= reach;
        }

        // How far the point lies outside the collider.
        internal virtual float Distance(Vector3 point)
        {
            return Vector3.Distance(point, transform.position) - radius;
        }
    }

    // A unit box, as a dungeon tile is, standing as a column: only x and z count.
    public class BoxCollider : Collider
    {
        internal override float Distance(Vector3 point)
        {
            float dx = Mathf.Max(System.Math.Abs(point.x - transform.position.x) - 0.5f, 0f);
            float dz = Mathf.Max(System.Math.Abs(point.z - transform.position.z) - 0.5f, 0f);
            return new Vector3(dx, 0f, dz).magnitude;
        }
    }

    public class CharacterController : Collider
    {
        // Moves along x, then along z, each part only if it takes the controller no deeper into a box,
        // so it stops at walls and slides along them. Then sends OnControllerColliderHit to its own
        // object for each other controller or sphere it overlaps.
        public void Move(Vector3 motion)
        {
            foreach (Vector3 step in new[] { new Vector3(motion.x, motion.y, 0f), new Vector3(0f, 0f, motion.z) })
            {
                if (!Blocked(transform.position + step))
                {
                    transform.position = transform.position + step;
                }
            }
            foreach (Collider other in Physics.OverlapSphere(transform.position, radius))
            {
                if (other.gameObject != gameObject && !(other is BoxCollider))
                {
                    gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = other.gameObject, collider = other, controller = this });
                }
            }
        }

        private bool Blocked(Vector3 to)
        {
            foreach (Collider other in Physics.OverlapSphere(to, radius))
            {
                if (other is BoxCollider && other.Distance(to) < other.Distance(transform.position))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class ControllerColliderHit
    {
        public GameObject gameObject;
        public Collider collider;
        public CharacterController controller;
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> result = new List<Collider>();
            foreach (GameObject go in Runner.sceneObjects)
            {
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if (col != null && col.Touches(position, radius))
                    {
                        result.Add(col);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
