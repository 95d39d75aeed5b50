// Stand-in for the weapon system asset: MeleeAttack, one hit on the targets just in front, then gone.
using UnityEngine;

public class MeleeAttack : DamageBase
{
    void Update()
    {
        foreach (Collider theCollider in Physics.OverlapSphere(transform.position + transform.forward * 0.5f, 0.75f))
        {
            if (IsTarget(theCollider))
            {
                theCollider.gameObject.SendMessage("ApplyDamage", this);
            }
        }

        Destroy(gameObject);
    }
}
