/*
 * A MonoBehaviour that builds character GameObjects and works out their stats, buffs and level
 * upgrades. Team units are built either at random, with a prefab and material picked from
 * per-class view data, or from a Table_Character row and a Table_Buff row. Monsters draw from one
 * shared view list. Each built unit gets the chosen material on its "BaseCharacter" child, then
 * its CharacterPawn level and properties are set and the object is tagged. Upgrades read the
 * stored level from DBSystemManager, price it from CharacterLvUpCostArray, check the coin balance
 * through Soomla's StoreInventory, then take the coins and save the new level.
 */
namespace TorvaVia
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Soomla.Store;

    /// <summary>
    /// Character system manager which is to handle all about characters.
    /// </summary>
    public class CharacterSystemManager : MonoBehaviour
    {
        public CharacterSystemManager()
        {

        }

        /// <summary>
        /// Generates the character unit by unit's character class and character level.
        /// </summary>
        /// <returns>The character unit.</returns>
        /// <param name="theECC">The unit's character class</param>
        /// <param name="theCharacterLv">The character lv.</param>
        /// <param name="theBuffMaxCount">The maximum count of buff.</param>
        /// <param name="theBuffRatio">The buff propery factor.</param>
        public GameObject GenerateTeamCharacterUnit(ECharacterClass theECC, int theCharacterLv, int theBuffMaxCount, float theBuffRatio, bool bPawnSupport = false)
        {
            GameObject newPlayerTeamUnit = null;
            // ECharacterClass.All is not a real class, so for it nothing is instantiated, the pawn
            // setup below is skipped and null is returned.
            if (theECC != ECharacterClass.All)
            {
                int viewPrefabIndex = 0;
                int viewMatIndex = 0;
                Material viewMat = null;

                // The integer Random.Range excludes its upper bound, so with three prefab names
                // the index is 0, 1 or 2. Each view array needs at least one entry.
                viewPrefabIndex = UnityEngine.Random.Range(0, Game_Common.DataManager.AllCharacterUnitData.CharacterUnitViewDataArray[(int)theECC].PrefabResourceStr.Length);
                // The material is rolled independently of the prefab, so any prefab can be paired
                // with any material of the same class.
                viewMatIndex = UnityEngine.Random.Range(0, Game_Common.DataManager.AllCharacterUnitData.CharacterUnitViewDataArray[(int)theECC].MAT_ResourceStr.Length);
                newPlayerTeamUnit = Instantiate(Game_Common.ResourceSystemManager.GetCharacterPrefab(Game_Common.DataManager.AllCharacterUnitData.CharacterUnitViewDataArray[(int)theECC].PrefabResourceStr[viewPrefabIndex])) as GameObject;
                viewMat = Game_Common.ResourceSystemManager.GetMaterial(Game_Common.DataManager.AllCharacterUnitData.CharacterUnitViewDataArray[(int)theECC].MAT_ResourceStr[viewMatIndex]);
                // Requires the prefab to have a child named "BaseCharacter" carrying a
                // SkinnedMeshRenderer.
                newPlayerTeamUnit.transform.Find("BaseCharacter").GetComponent<SkinnedMeshRenderer>().material = viewMat;
                if(bPawnSupport)
                {
                    // Stores the exact resource strings behind the two rolled indices on the new
                    // unit.
                    PawnGenerateSupport theSupport = newPlayerTeamUnit.AddComponent<PawnGenerateSupport>();
                    theSupport.CharacterViewPrefab = Game_Common.DataManager.AllCharacterUnitData.CharacterUnitViewDataArray[(int)theECC].PrefabResourceStr[viewPrefabIndex];
                    theSupport.CharacterViewMAT = Game_Common.DataManager.AllCharacterUnitData.CharacterUnitViewDataArray[(int)theECC].MAT_ResourceStr[viewMatIndex];
                }
            }
            if (null != newPlayerTeamUnit)
            {
                // The prefab must carry a CharacterPawn component.
                CharacterPawn newCharacterPawn = newPlayerTeamUnit.GetComponent<CharacterPawn>();
                newCharacterPawn.CharacterLevel = theCharacterLv;
                newCharacterPawn.InitCharacterProperty(theECC, theCharacterLv);
                // This is null when the roll in GenerateBuff gives zero buffs.
                newCharacterPawn.BuffPropertyArray = GenerateBuff(theBuffMaxCount, theBuffRatio);
                // Team units are tagged "PlayerTeam" and monsters "Enemy".
                newPlayerTeamUnit.tag = "PlayerTeam";
            }
            return newPlayerTeamUnit;
        }

        /// <summary>
        /// Unlike the random version, the prefab and material come straight from the row, and there
        /// is no All check on the class.
        /// </summary>
        public GameObject GenerateTeamCharacterUnitByDB(Table_Character theTC, Table_Buff theB, bool bPawnSupport = false)
        {
            GameObject newPlayerTeamUnit = null;
            Material viewMat = null;

            newPlayerTeamUnit = Instantiate(Game_Common.ResourceSystemManager.GetCharacterPrefab(theTC.ViewPrefab)) as GameObject;
            viewMat = Game_Common.ResourceSystemManager.GetMaterial(theTC.ViewMAT);
            newPlayerTeamUnit.transform.Find("BaseCharacter").GetComponent<SkinnedMeshRenderer>().material = viewMat;
            if (bPawnSupport)
            {
                PawnGenerateSupport theSupport = newPlayerTeamUnit.AddComponent<PawnGenerateSupport>();
                theSupport.CharacterViewPrefab = theTC.ViewPrefab;
                theSupport.CharacterViewMAT = theTC.ViewMAT;
            }
            if (null != newPlayerTeamUnit)
            {
                CharacterPawn newCharacterPawn = newPlayerTeamUnit.GetComponent<CharacterPawn>();
                newCharacterPawn.CharacterLevel = theTC.Lv;
                // The row stores the class as its name, so "Mage" parses to ECharacterClass.Mage
                // (2). Enum.Parse is case-sensitive and throws ArgumentException for an unknown
                // name.
                newCharacterPawn.InitCharacterProperty((ECharacterClass)Enum.Parse(typeof(ECharacterClass), theTC.Class), theTC.Lv);
                // Gives between zero and five buffs, because empty slots are dropped.
                newCharacterPawn.BuffPropertyArray = GenerateBuffByDB(theB);
            }
            newPlayerTeamUnit.tag = "PlayerTeam";
            return newPlayerTeamUnit;
        }
        /// <summary>
        /// Generates the monster character unit.
        /// </summary>
        /// <returns>The monster character unit.</returns>
        /// <param name="theECC">The unit character class</param>
        /// <param name="theCharacterLv">The unit level</param>
        public GameObject GenerateMonsterCharacterUnit(ECharacterClass theECC, int theCharacterLv)
        {
            GameObject newMonsterUnit = null;
            if (theECC != ECharacterClass.All)
            {
                int viewPrefabIndex = 0;
                int viewMatIndex = 0;
                Material viewMat = null;

                // Every monster class shares this one view list, so the class only changes stats
                // through InitCharacterProperty.
                viewPrefabIndex = UnityEngine.Random.Range(0, Game_Common.DataManager.AllCharacterUnitData.MonsterResourceViewDataBase.PrefabResourceStr.Length);
                viewMatIndex = UnityEngine.Random.Range(0, Game_Common.DataManager.AllCharacterUnitData.MonsterResourceViewDataBase.MAT_ResourceStr.Length);
                newMonsterUnit = Instantiate(Game_Common.ResourceSystemManager.GetCharacterPrefab(Game_Common.DataManager.AllCharacterUnitData.MonsterResourceViewDataBase.PrefabResourceStr[viewPrefabIndex])) as GameObject;
                viewMat = Game_Common.ResourceSystemManager.GetMaterial(Game_Common.DataManager.AllCharacterUnitData.MonsterResourceViewDataBase.MAT_ResourceStr[viewMatIndex]);
                newMonsterUnit.transform.Find("BaseCharacter").GetComponent<SkinnedMeshRenderer>().material = viewMat;
            }
            if (null != newMonsterUnit)
            {
                CharacterPawn newCharacterPawn = newMonsterUnit.GetComponent<CharacterPawn>();
                newCharacterPawn.CharacterLevel = theCharacterLv;
                newCharacterPawn.InitCharacterProperty(theECC, theCharacterLv);
                // Monsters get no buff array, unlike team units.
                newMonsterUnit.tag = "Enemy";
            }
            return newMonsterUnit;
        }

        /// <summary>
        /// Generates the buff.
        /// </summary>
        /// <returns>The buff.</returns>
        /// <param name="theMaxCount">The maximum count.</param>
        /// <param name="theRatio">The buff's property factor.</param>
        public CharacterPawn.BuffProperty[] GenerateBuff(int theMaxCount, float theRatio)
        {
            // The upper bound is max + 1, so the count is inclusive: theMaxCount 3 gives 0, 1, 2
            // or 3 buffs.
            int buffMaxCount = UnityEngine.Random.Range(0, theMaxCount + 1);
            CharacterPawn.BuffProperty[] newBuffArray = null;

            // With a count of 0 the array stays null, so callers get null rather than an empty
            // array.
            if (buffMaxCount > 0)
            {
                newBuffArray = new CharacterPawn.BuffProperty[buffMaxCount];
            }

            for (int i = 0; i < buffMaxCount; i++)
            {
                newBuffArray[i] = new CharacterPawn.BuffProperty();
                // Picks EBuff values 0 to 8 by their numeric value.
                newBuffArray[i].BuffEnum = (TeamSystemManager.EBuff)UnityEngine.Random.Range(0, 9);
                // All is last and excluded, so a class or the team-wide Buff slot is picked.
                newBuffArray[i].CharacterClass = (ECharacterClass)UnityEngine.Random.Range(0, (int)ECharacterClass.All);
                // Each buff's value is rolled on its own from its type's range, scaled by
                // theRatio.
                newBuffArray[i].Value = RandomBuffValue(newBuffArray[i].BuffEnum, theRatio);
            }
            return newBuffArray;
        }

        public CharacterPawn.BuffProperty[] GenerateBuffByDB(Table_Buff theB)
        {
            // Five slots, one for each of the columns BuffStr_1 to BuffStr_5.
            int buffMaxCount = 5;
            List<CharacterPawn.BuffProperty> bufflist = new List<CharacterPawn.BuffProperty>();
            CharacterPawn.BuffProperty[] newBuffArray = new CharacterPawn.BuffProperty[buffMaxCount];

            newBuffArray[0] = Table_Buff.ConvertToBuffProperty(theB.BuffStr_1);
            newBuffArray[1] = Table_Buff.ConvertToBuffProperty(theB.BuffStr_2);
            newBuffArray[2] = Table_Buff.ConvertToBuffProperty(theB.BuffStr_3);
            newBuffArray[3] = Table_Buff.ConvertToBuffProperty(theB.BuffStr_4);
            newBuffArray[4] = Table_Buff.ConvertToBuffProperty(theB.BuffStr_5);
            // Keeps the slot order and skips strings that converted to null. For example, if slots
            // 2 and 4 are null, the result holds slots 1, 3 and 5.
            for (int i = 0; i < newBuffArray.Length; i++)
            {
                if (null != newBuffArray[i])
                {
                    bufflist.Add(newBuffArray[i]);
                }
            }
            return bufflist.ToArray();
        }

        /// <summary>
        /// Randoms the buff value.
        /// </summary>
        /// <returns>The buff value.</returns>
        /// <param name="theEB">The unit's character's buff which will be applied to teammates</param>
        /// <param name="theRatio">The buff's value factor.</param>
        public float RandomBuffValue(TeamSystemManager.EBuff theEB, float theRatio)
        {
            // Counts the MinDataUnit steps from WorestValue up to BestValue scaled by theRatio,
            // and the int cast truncates toward zero. Example: Best 10, ratio 1.5, Worst 2, unit
            // 0.5 gives (15 - 2) / 0.5 = 26 steps. Only the best end is scaled.
            int max = (int)((Game_Common.DataManager.BuffPropertyDataArray[(int)theEB].BestValue * theRatio - Game_Common.DataManager.BuffPropertyDataArray[(int)theEB].WorestValue) / Game_Common.DataManager.BuffPropertyDataArray[(int)theEB].MinDataUnit);
            int result = 0;
            // Inclusive of max, so in the example the step is 0 to 26 and the value is 2, 2.5, …
            // up to 15, always a whole number of units above WorestValue.
            result = UnityEngine.Random.Range(0, max + 1);
            return Game_Common.DataManager.BuffPropertyDataArray[(int)theEB].WorestValue + Game_Common.DataManager.BuffPropertyDataArray[(int)theEB].MinDataUnit * result;
        }

        /// <summary>
        /// Gets the character unit's initial property.
        /// </summary>
        /// <returns>The initial property.</returns>
        /// <param name="theECC">The character class</param>
        public CharacterPawn.CharacterProperty GetInitProperty(ECharacterClass theECC)
        {
            // Level 1 adds zero level-up steps, so this is exactly the class's
            // CharacterInitPropertyArray entry.
            return GetPropertyByLevel(theECC, 1);
        }

        /// <summary>
        /// Gets the character unit's property by level & character class.
        /// </summary>
        /// <returns>The property by level.</returns>
        /// <param name="theECC">The character class</param>
        /// <param name="theLv">The character's level.</param>
        public CharacterPawn.CharacterProperty GetPropertyByLevel(ECharacterClass theECC, int theLv)
        {
            CharacterPawn.CharacterProperty result = new CharacterPawn.CharacterProperty();

            if (theECC != ECharacterClass.All)
            {
                // Linear growth using the + and * operators of CharacterProperty. Level 4 gives
                // the initial property plus 3 times the level-up property. For All, the default
                // property is returned.
                result = Game_Common.DataManager.CharacterInitPropertyArray[(int)theECC] + Game_Common.DataManager.CharacterLvUpPropertyArray[(int)theECC] * (theLv - 1);
            }
            return result;
        }

        public bool UpgradeCharacter(long theCharacterUID)
        {
            // CanCharacterUpgrade already checks the max level and the coin balance. The repeated
            // max check below is there to get targetLv.
            if (CanCharacterUpgrade(theCharacterUID))
            {
                int targetLv = 0;
                int maxLv = 0;
                if (IfCharacterMaxLv(theCharacterUID, out targetLv, out maxLv))
                {
                    return false;
                }
                // The cost of reaching targetLv is stored at index targetLv - 1, so going from
                // stored level 2 to 3 reads CharacterLvUpCostArray[2].
                int cost = Game_Common.DataManager.CharacterLvUpCostArray[targetLv - 1];

                // Coins are taken before the new level is saved, and both happen only after the
                // balance check above.
                StoreInventory.TakeItem(QYStoreAssets.COIN_CURRENCY.ItemId, cost);
                Game_Common.DBSystemManager.SaveCharacterLv(theCharacterUID, targetLv);
                return true;
            }
            else
            {
                Debug.Log("upgrade fail!");
                return false;
            }
        }

        public bool IfCharacterMaxLv(long theCharacterUID, out int theTargetLv, out int theMaxLv)
        {
            // The cost array's length doubles as the level cap. The target is the stored level
            // plus one.
            theMaxLv = Game_Common.DataManager.CharacterLvUpCostArray.Length;
            theTargetLv = Game_Common.DBSystemManager.LoadCharacterLv(theCharacterUID) + 1;
            // With 10 cost entries, stored level 8 gives target 9, which is allowed and costs
            // entry 8. Stored level 9 gives target 10 and counts as max.
            if (theMaxLv <= theTargetLv)
            {
                return true;
            }
            return false;
        }

        public bool CanCharacterUpgrade(long theCharacterUID)
        {
            int targetLv = 0;
            int maxLv = 0;
            if (IfCharacterMaxLv(theCharacterUID, out targetLv, out maxLv))
            {
                return false;
            }
            int cost = Game_Common.DataManager.CharacterLvUpCostArray[targetLv - 1];

            // Compares the Soomla coin balance with the next level's cost. An equal balance is
            // enough.
            if (StoreInventory.GetItemBalance(QYStoreAssets.COIN_CURRENCY.ItemId) < cost)
            {
                return false;
            }
            return true;
        }

        public int GetCharacterUpGradeCost(int theLv)
        {
            // Starts at a fixed 200, then adds entries 1 through theLv - 2. For theLv 4 this is
            // 200 + cost[1] + cost[2]. For theLv 2 or lower it is just 200.
            int totalCost = 200;

            for (int i = 2; i < theLv; i++)
            {
                totalCost += Game_Common.DataManager.CharacterLvUpCostArray[i - 1];
            }
            return totalCost;
        }

        public int GetUpGradeCost(int theLv)
        {
            // Returns -1 outside 1 to Length - 1, the same cap IfCharacterMaxLv uses. With 10
            // entries, GetUpGradeCost(3) returns cost[2].
            if (theLv < 1 || theLv >= Game_Common.DataManager.CharacterLvUpCostArray.Length)
            {
                return -1;
            }
            return Game_Common.DataManager.CharacterLvUpCostArray[theLv - 1];
        }

        /// <summary>
        /// Values index the per-class data arrays. All is last, so its value (5) equals the number
        /// of real classes. It serves as the exclusive bound in GenerateBuff and as the "no class"
        /// guard in the generators.
        /// </summary>
        public enum ECharacterClass
        {
            Warrior = 0,
            Archer,
            Mage,
            Priest,
            Buff,
            All
        }
    }
}
