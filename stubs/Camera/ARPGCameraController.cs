// Stand-in for the ARPG camera controller: holds its target and does no camera work.
using UnityEngine;

public class ARPGCameraController : MonoBehaviour
{
    public Transform target;
}
