// Stand-in for the camera blur image effect: a plain Behaviour the main camera carries; it blurs nothing.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
}
