// Stand-in for the Unity engine: Camera, Material, Renderer, MeshRenderer, SkinnedMeshRenderer, AudioClip, AudioSource (plain holders, nothing drawn or played).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first active, enabled camera on an object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Runner.sceneObjects)
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (go.tag == "MainCamera" && cam != null && cam.enabled && go.activeInHierarchy)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }
}
