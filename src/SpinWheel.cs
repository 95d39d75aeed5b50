using UnityEngine;

public class SpinWheel : MonoBehaviour
{
    public float RotationSpeed = -3;

    // Update is called once per frame
    void Update()
    {
        // RotateAroundLocal takes its angle in radians, so -3 is about -172 degrees per second.
        transform.RotateAroundLocal(Vector3.forward, RotationSpeed * Time.deltaTime);
    }
}
