// Stand-in for the weapon system asset: MoverMissile, flight that turns toward the nearest target.
using UnityEngine;

public class MoverMissile : MonoBehaviour
{
    public float Damping;
    public float Speed;
    public float SpeedMax;
    public float SpeedMult;
    public float TargetLockDirection;
    public float LifeTime;
    public int DistanceLock;
    public int DurationLock;
    public string[] TargetTag;

    private float age;

    void Update()
    {
        age += Time.deltaTime;
        if (age >= LifeTime)
        {
            Destroy(gameObject);
            return;
        }

        Collider theTarget = null;
        float theNearest = 0;
        foreach (Collider theCollider in Physics.OverlapSphere(transform.position, DistanceLock))
        {
            float theDistance = Vector3.Distance(transform.position, theCollider.transform.position);
            if (System.Array.IndexOf(TargetTag, theCollider.tag) >= 0 && (null == theTarget || theDistance < theNearest))
            {
                theTarget = theCollider;
                theNearest = theDistance;
            }
        }

        if (null != theTarget && theNearest > 0)
        {
            transform.rotation = Quaternion.LookRotation(theTarget.transform.position - transform.position);
        }

        transform.position += transform.forward * Speed * Time.deltaTime;
        if (Speed < SpeedMax)
        {
            Speed = Mathf.Min(Speed + SpeedMult * Time.deltaTime, SpeedMax);
        }
    }
}
