/*
 * Builds a monster unit in three steps: CharacterSystemManager makes the character,
 * WeaponSystemManager makes a weapon, and the weapon is then mounted on the character's PawnWeapon
 * so that its launcher, range and animation timing match. Both managers are reached through
 * Game_Common, so its instance must exist first.
 */
using UnityEngine;

namespace TorvaVia
{
    public class MonsterSystemManager : MonoBehaviour
    {
        public MonsterSystemManager()
        {
        }

        public GameObject GenerateMonsterUnit(CharacterSystemManager.ECharacterClass theECC
                            , int theCharacterLv
                            , DataManager.EWeaponType theWT
                            , int theMaxScore
                            , int theMinScore
                            )
        {
            // Monster weapons get the "PlayerTeam" layer and Priests get "Enemy", which is the
            // reverse of the choice TeamSystemManager makes for team units.
            string layerName = "PlayerTeam";
            GameObject characterGO = null;
            GameObject weaponGO = null;

            characterGO = Game_Common.CharacterSystemManager.GenerateMonsterCharacterUnit(theECC
                                                    , theCharacterLv
                                                    );

            if (theECC == CharacterSystemManager.ECharacterClass.Priest)
            {
                layerName = "Enemy";
            }
            weaponGO = Game_Common.WeaponSystemManager.GenerateWeapon(theWT, theMaxScore, theMinScore, layerName, null);
            AttachWeaponToCharacter(characterGO, weaponGO);

            return characterGO;
        }

        private void AttachWeaponToCharacter(GameObject theCharacterGO, GameObject theWeaponGO)
        {
            PawnWeapon thePawnWeapon = theCharacterGO.GetComponent<PawnWeapon>();

            // The weapon is placed under the same parent as WeaponT, with zeroed local position
            // and rotation, so any offset in the weapon prefab is discarded.
            theWeaponGO.transform.parent = thePawnWeapon.WeaponT.parent;
            theWeaponGO.transform.localPosition = Vector3.zero;
            theWeaponGO.transform.localRotation = Quaternion.Euler(Vector3.zero);

            thePawnWeapon.WeaponLauncher = theWeaponGO.GetComponent<WeaponLauncher>();

            // Both initializations stay after the launcher assignment so that they run with the
            // new weapon already in place.
            thePawnWeapon.InitVaildRange();
            thePawnWeapon.InitActionAnimTime();

            if (thePawnWeapon.WeaponLauncher.bFixedOuter
                && null != thePawnWeapon.WeaponProjectileT)
            {
                thePawnWeapon.WeaponLauncher.MissileOuter = new Transform[1];
                thePawnWeapon.WeaponLauncher.MissileOuter[0] = thePawnWeapon.WeaponProjectileT;
            }
        }
    }
}
