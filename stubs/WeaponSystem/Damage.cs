// Stand-in for the weapon system asset: Damage, the contact (or explosive) hit of a flying missile.
using UnityEngine;

public class Damage : DamageBase
{
    public bool Explosive;
    public float ExplosionRadius;
    public float ExplosionForce;
    public float TimeActive;

    private const float HitRadius = 0.3f;

    void Update()
    {
        foreach (Collider theCollider in Physics.OverlapSphere(transform.position, HitRadius))
        {
            if (!IsTarget(theCollider))
            {
                continue;
            }

            if (Explosive)
            {
                foreach (Collider theOther in Physics.OverlapSphere(transform.position, ExplosionRadius))
                {
                    if (IsTarget(theOther))
                    {
                        theOther.gameObject.SendMessage("ApplyDamage", this);
                    }
                }
            }
            else
            {
                theCollider.gameObject.SendMessage("ApplyDamage", this);
            }

            Destroy(gameObject);
            return;
        }
    }
}
