/*
 * Creates player-team units, either from explicit class, level, buff and weapon values or from a
 * record saved in DBSystemManager. It mounts each unit's weapon and adds the unit's buffs into a
 * shared team tally. BuffDict keeps, for each EBuff, one running sum per character class;
 * PushBuffValue adds to it, and GetBuffValue reads a class's sum plus the team-wide Buff slot.
 * Init must run before any buff call because BuffDict stays null until then, and Game_Common.Awake
 * calls it. The class also wraps DBSystemManager for team slot lookups and sells units for coins
 * through Soomla's StoreInventory.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

namespace TorvaVia
{
    public class TeamSystemManager : MonoBehaviour
    {
        public enum EBuff
        {
            CharacterProperty_HP_MAX,
	        CharacterProperty_HPRegen,	
	        CharacterProperty_AttackDamage,
	        CharacterProperty_AttackPower,
	        CharacterProperty_Armor,
	        CharacterProperty_MagicResist,	
	        CharacterProperty_Return,	
            CharacterProperty_LifeSteal                  
	        , CharacterProperty_SpellVamp,
        }

        /// <summary>
        /// Created by Init and emptied by ClearTeamAllBuff. Each array is allocated on the first
        /// push of its EBuff and starts at zero.
        /// </summary>
        private Dictionary<EBuff, float[]> BuffDict;

        /// <summary>
        /// Only used by testGenerate, whose weapon swap acts directly on this object.
        /// </summary>
        public GameObject testCharacterPrefab;

        public TeamSystemManager()
        {
            
        }

        public void Init()
        {
            BuffDict = new Dictionary<EBuff, float[]>();
        }

        public long GetPlayerTeamUnitID(int theTeamNO)
        {
            return Game_Common.DBSystemManager.LoadPlayerTeamUnitID(theTeamNO);
        }

        public void SetPlayerTeamUnitID(int theTeamNO, long theTeamUnitID)
        {
            Game_Common.DBSystemManager.SavePlayerTeamUnitID(theTeamNO, theTeamUnitID);
        }

        public long GetCharacterUID(long theTeamUnitID)
        {
            return Game_Common.DBSystemManager.LoadCharacterUID(theTeamUnitID);
        }

        public GameObject GenerateTeamUnit(CharacterSystemManager.ECharacterClass theECC
                                    , int theCharacterLv
                                    , int theBuffMaxCount
                                    , float theBuffRatio
                                    , DataManager.EWeaponType theWT
                                    , int theMaxScore
                                    , int theMinScore
                                    )
        {
            // Team weapons default to the "Enemy" layer and Priests get "PlayerTeam", which is the
            // reverse of MonsterSystemManager.
            string layerName = "Enemy";
            GameObject characterGO = null;
            GameObject weaponGO = null;
            PawnGenerateSupport pawnGenerateSupport = null;

            // The buff count and ratio are passed through to CharacterSystemManager. The
            // character's PawnGenerateSupport, read next, is then handed to the weapon generator,
            // so the character must be built first.
            characterGO = Game_Common.CharacterSystemManager.GenerateTeamCharacterUnit(theECC
                                                    , theCharacterLv
                                                    , theBuffMaxCount
                                                    , theBuffRatio
                                                    , true
                                                    );

            pawnGenerateSupport = characterGO.GetComponent<PawnGenerateSupport>();

            if (theECC == CharacterSystemManager.ECharacterClass.Priest)
            {
                layerName = "PlayerTeam";
            }
            weaponGO = Game_Common.WeaponSystemManager.GenerateWeapon(theWT, theMaxScore, theMinScore, layerName, pawnGenerateSupport);

            AttachWeaponToCharacter(characterGO, weaponGO);

            // Adds this unit's buffs to the team tally; calling it again for the same unit adds
            // them a second time.
            PushBuffArray(characterGO);

            return characterGO;
        }

        public GameObject GenerateTeamUnitByDB(long theTeamUnitID)
        {
            string layerName = "Enemy";
            GameObject characterGO = null;
            GameObject weaponGO = null;            
            PawnGenerateSupport pawnGenerateSupport = null;
            Table_Character theTD_C = new Table_Character();
            Table_Weapon theTD_W = new Table_Weapon();
            Table_Buff theTD_B = new Table_Buff();

            // An ID of -1 returns null before any database read.
            if (-1 == theTeamUnitID) return null;

            // Fills the three tables in place through ref.
            Game_Common.DBSystemManager.LoadTeamUnitData(theTeamUnitID, ref theTD_C, ref theTD_W, ref theTD_B);

            characterGO = Game_Common.CharacterSystemManager.GenerateTeamCharacterUnitByDB(theTD_C, theTD_B, true);

            pawnGenerateSupport = characterGO.GetComponent<PawnGenerateSupport>();

            // The class is stored as a name and parsed back to the enum; a name that is not an
            // ECharacterClass member makes Enum.Parse throw.
            if ((int)System.Enum.Parse(typeof(CharacterSystemManager.ECharacterClass), theTD_C.Class) == (int)CharacterSystemManager.ECharacterClass.Priest)
            {
                layerName = "PlayerTeam";
            }
            weaponGO = Game_Common.WeaponSystemManager.GenerateWeaponByDB(theTD_W, layerName, pawnGenerateSupport);

            AttachWeaponToCharacter(characterGO, weaponGO);

            PushBuffArray(characterGO);

            return characterGO;
        }

        /// <summary>
        /// Follows the same steps as MonsterSystemManager.AttachWeaponToCharacter: parent the
        /// weapon under WeaponT's parent with zero local offset, assign the launcher, and rerun
        /// range and animation setup. For fixed-outer launchers it also replaces MissileOuter with
        /// a one-element array holding the pawn's projectile transform.
        /// </summary>
        private void AttachWeaponToCharacter(GameObject theCharacterGO, GameObject theWeaponGO)
        {
            PawnWeapon thePawnWeapon = theCharacterGO.GetComponent<PawnWeapon>();

            theWeaponGO.transform.parent = thePawnWeapon.WeaponT.parent;
            theWeaponGO.transform.localPosition = Vector3.zero;
            theWeaponGO.transform.localRotation = Quaternion.Euler(Vector3.zero);

            thePawnWeapon.WeaponLauncher = theWeaponGO.GetComponent<WeaponLauncher>();

            thePawnWeapon.InitVaildRange();
            thePawnWeapon.InitActionAnimTime();

            if (thePawnWeapon.WeaponLauncher.bFixedOuter 
                && null != thePawnWeapon.WeaponProjectileT)
            {
                thePawnWeapon.WeaponLauncher.MissileOuter = new Transform[1];
                thePawnWeapon.WeaponLauncher.MissileOuter[0] = thePawnWeapon.WeaponProjectileT;
            }
        }

        /// <summary>
        /// Resets every buff sum, so units pushed earlier must be pushed again to count.
        /// </summary>
        public void ClearTeamAllBuff()
        {
            BuffDict.Clear();
        }

        public void PushBuffArray(GameObject theCharacterGO)
        {
            CharacterPawn theCharacterPawn = theCharacterGO.GetComponent<CharacterPawn>();

            if(null != theCharacterPawn.BuffPropertyArray)
            {
                foreach(CharacterPawn.BuffProperty theBP in theCharacterPawn.BuffPropertyArray)
                {
                    PushBuffValue(theBP.BuffEnum, theBP.CharacterClass, theBP.Value);
                }
            }
        }

        /// <summary>
        /// Example: pushing Armor for Priest with 2 and then with 3 leaves that slot at 5. A class
        /// whose value is All or higher falls outside the array and throws.
        /// </summary>
        public void PushBuffValue(EBuff theEBuff, CharacterSystemManager.ECharacterClass theECC, float theValue)
        {
            if( ! BuffDict.ContainsKey(theEBuff) )
            {
                // One slot per ECharacterClass value below All, the team-wide Buff slot included.
                BuffDict.Add(theEBuff, new float[(int)CharacterSystemManager.ECharacterClass.All]);
            }

            BuffDict[theEBuff][(int)theECC] = BuffDict[theEBuff][(int)theECC] + theValue;
        }

        /// <summary>
        /// Only GameObjects tagged "PlayerTeam" receive team buffs; null or any other tag gives 0.
        /// </summary>
        public float GetBuffValue(GameObject theCharacterGO, EBuff theEBuff)
        {
            if (null == theCharacterGO) return 0.0f;
            if("PlayerTeam" == theCharacterGO.tag)
            {
                return GetBuffValue(theEBuff, theCharacterGO.GetComponent<CharacterPawn>().CharacterClassEnum);
            }            
            else
            {
                return 0.0f;
            }
        }
        
        /// <summary>
        /// Adds the class's own slot to the team-wide Buff slot; for example, Armor at 5 for Priest
        /// and 2 in Buff gives 7 for a Priest. An EBuff that was never pushed gives 0.
        /// </summary>
        public float GetBuffValue(EBuff theEBuff, CharacterSystemManager.ECharacterClass theECC)
        {
            float returnValue = 0.0f;

            if (BuffDict.ContainsKey(theEBuff))
            {
                returnValue = BuffDict[theEBuff][(int)theECC] + BuffDict[theEBuff][(int)CharacterSystemManager.ECharacterClass.Buff];
            }

            return returnValue;
        }

        /// <summary>
        /// The sell price is the upgrade cost for the unit's current level, and the coins are
        /// credited through Soomla before the unit's record is deleted.
        /// </summary>
        public void SellTeamUnit(long theTeamUnitUID)
        {
            int sellPrice = 0;

            Table_Character table_Character = Game_Common.DBSystemManager.GetTable_Character(theTeamUnitUID);

            sellPrice = Game_Common.CharacterSystemManager.GetCharacterUpGradeCost(table_Character.Lv);

            StoreInventory.GiveItem(QYStoreAssets.COIN_CURRENCY.ItemId, sellPrice);

            Game_Common.DBSystemManager.DeleteTeamUnitData(theTeamUnitUID);
        }

        /// <summary>
        /// Swaps the weapon on testCharacterPrefab. The new weapon takes the old launcher's parent
        /// and local position and becomes the launcher, then the old weapon object is destroyed.
        /// Unlike AttachWeaponToCharacter, it does not reset rotation or rerun range and animation
        /// setup.
        /// </summary>
        public void testGenerate(DataManager.EWeaponType theWT)
        {
            GameObject weaponGO = null;
            GameObject oldGO = null;

            weaponGO = Game_Common.WeaponSystemManager.GenerateWeapon(theWT);  

            oldGO = testCharacterPrefab.GetComponent<PawnWeapon>().WeaponLauncher.gameObject;

            weaponGO.transform.parent = oldGO.transform.parent;
            weaponGO.transform.localPosition = oldGO.transform.localPosition;
            testCharacterPrefab.GetComponent<PawnWeapon>().WeaponLauncher
                = weaponGO.GetComponent<WeaponLauncher>();

            GameObject.Destroy(oldGO);
        }
    }
}
