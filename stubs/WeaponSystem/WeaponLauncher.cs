// Stand-in for the weapon system asset: WeaponLauncher, which fires copies of its Missile template.
using UnityEngine;

public class WeaponLauncher : MonoBehaviour
{
    public string[] TargetTag;
    public float FireRate;
    public float Spread;
    public float ForceShoot;
    public float ReloadTime;
    public float DistanceLock;
    public float TimeToLock;
    public float AimDirection;
    public int NumBullet = 1;
    public int AmmoMax;
    public int MaxAimRange;
    // An inactive template; each shot activates a copy.
    public GameObject Missile;
    public Transform[] MissileOuter;
    public bool bFixedOuter;

    private float nextFireTime;

    public void Shoot()
    {
        if (Time.time < nextFireTime)
        {
            return;
        }
        nextFireTime = Time.time + FireRate;

        for (int i = 0; i < Mathf.Max(1, NumBullet); i++)
        {
            Transform theOuter = (null != MissileOuter && MissileOuter.Length > 0) ? MissileOuter[i % MissileOuter.Length] : transform;
            Quaternion theRotation = theOuter.rotation * Quaternion.Euler(new Vector3(0, Random.Range(-Spread, Spread), 0));

            GameObject theMissile = (GameObject)Instantiate(Missile, theOuter.position, theRotation);
            theMissile.SetActive(true);

            foreach (DamageBase theDamage in theMissile.GetComponentsInChildren<DamageBase>())
            {
                theDamage.Owner = transform.root.gameObject;
            }
        }
    }
}
