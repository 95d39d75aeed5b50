// Stand-in for the weapon system asset: MoverBullet, straight flight that speeds up and expires.
using UnityEngine;

public class MoverBullet : MonoBehaviour
{
    public float Speed;
    public float SpeedMax;
    public float SpeedMult;
    public int Lifetime;
    public string[] TargetTag;

    private float age;

    void Update()
    {
        age += Time.deltaTime;
        if (age >= Lifetime)
        {
            Destroy(gameObject);
            return;
        }

        transform.position += transform.forward * Speed * Time.deltaTime;
        if (Speed < SpeedMax)
        {
            Speed = Mathf.Min(Speed + SpeedMult * Time.deltaTime, SpeedMax);
        }
    }
}
