using UnityEngine;

namespace TorvaVia
{
    /// <summary>
    /// The weapon slot of a character prefab. The AI fires the weapon through Action.
    /// </summary>
    public class PawnWeapon : MonoBehaviour
    {
        /// <summary>
        /// Placeholder whose parent holds the weapon.
        /// </summary>
        public Transform WeaponT;
        /// <summary>
        /// Where missiles leave.
        /// </summary>
        public Transform WeaponProjectileT;
        public WeaponLauncher WeaponLauncher;

        /// <summary>
        /// How far one attack reaches.
        /// </summary>
        public float VaildRange;
        /// <summary>
        /// How long one attack takes, in seconds.
        /// </summary>
        public float ActionAnimTime;

        private const float MeleeRange = 1f;

        /// <summary>
        /// Reads the reach from the launcher's missile, in the order WeaponSystemManager configures
        /// it: ray, melee, bullet, then homing missile.
        /// </summary>
        public void InitVaildRange()
        {
            RayShoot theRS = WeaponLauncher.Missile.GetComponent<RayShoot>();
            MeleeAttack theMA = WeaponLauncher.Missile.GetComponent<MeleeAttack>();
            MoverBullet theMB = WeaponLauncher.Missile.GetComponent<MoverBullet>();
            MoverMissile theMM = WeaponLauncher.Missile.GetComponent<MoverMissile>();

            if (null != theRS)
            {
                VaildRange = theRS.Range;
            }
            else if (null != theMA)
            {
                VaildRange = MeleeRange;
            }
            else if (null != theMB)
            {
                VaildRange = theMB.Speed * theMB.Lifetime;
            }
            else if (null != theMM)
            {
                VaildRange = theMM.Speed * theMM.LifeTime;
            }
        }

        public void InitActionAnimTime()
        {
            ActionAnimTime = WeaponLauncher.FireRate;
        }

        public void Action()
        {
            WeaponLauncher.Shoot();
        }
    }
}
