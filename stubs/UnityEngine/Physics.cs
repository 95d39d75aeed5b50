// Stand-in for the Unity engine: Collider, CharacterController, ControllerColliderHit and Physics (spheres only, no rigid bodies).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool enabled = true;

        internal bool Touches(Vector3 center, float reach)
        {
            return enabled && gameObject.IsLive && gameObject.activeInHierarchy
                && Vector3.Distance(center, transform.position) <= reach + radius;
        }
    }

    public class CharacterController : Collider
    {
        // Moves, then sends OnControllerColliderHit to its own object for each other collider it overlaps.
        public void Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
            foreach (Collider other in Physics.OverlapSphere(transform.position, radius))
            {
                if (other.gameObject != gameObject)
                {
                    gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = other.gameObject, collider = other, controller = this });
                }
            }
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
