// Stand-in for the weapon system asset: RayShoot, an instant hit on the nearest target along its forward.
using UnityEngine;

public class RayShoot : DamageBase
{
    public int Range;

    void Update()
    {
        Collider theHit = null;
        float theHitDistance = 0;

        foreach (Collider theCollider in Physics.OverlapSphere(transform.position, Range))
        {
            if (!IsTarget(theCollider))
            {
                continue;
            }

            // Distance along the ray to the collider's centre, then how far the centre lies off the ray.
            Vector3 theOffset = theCollider.transform.position - transform.position;
            float theAlong = Vector3.Dot(theOffset, transform.forward);
            Vector3 theAside = theOffset - transform.forward * theAlong;

            if (theAlong >= 0 && theAlong <= Range && theAside.magnitude <= theCollider.radius
                && (null == theHit || theAlong < theHitDistance))
            {
                theHit = theCollider;
                theHitDistance = theAlong;
            }
        }

        if (null != theHit)
        {
            theHit.gameObject.SendMessage("ApplyDamage", this);
        }

        Destroy(gameObject);
    }
}
