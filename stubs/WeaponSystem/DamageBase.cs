// Stand-in for the weapon system asset: DamageBase, the damage data every hitting projectile carries.
using UnityEngine;

public class DamageBase : MonoBehaviour
{
    public enum EDamageOperationType
    {
        Heal,
        Hurt
    }

    public enum EDamageValueType
    {
        Physics,
        Magic,
        Real
    }

    // One entry per TargetTag entry: what the hit does to that tag.
    [System.Serializable]
    public class DamageType
    {
        public EDamageOperationType DamageOperationTypeEnum;
        public EDamageValueType DamageValueTypeEnum;
    }

    public int Damage;
    public string[] TargetTag;
    public GameObject Owner;
    public DamageType[] TargetDamageType;

    protected bool IsTarget(Collider theCollider)
    {
        return System.Array.IndexOf(TargetTag, theCollider.tag) >= 0 && theCollider.gameObject != Owner;
    }
}
