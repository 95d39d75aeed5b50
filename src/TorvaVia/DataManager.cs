/*
 * Loads the game's data tables once from a JSON text asset and answers lookups into them. Init
 * parses the asset with JsonUtility into GameData and copies most arrays straight into fields. It
 * turns the weapon unit groups, game items and rewards into dictionaries keyed by weapon type or
 * id, and it must run before any getter. The weapon property lookups index arrays by enum values,
 * so the order of each enum and the order of rows in the data must agree.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TorvaVia
{
    /// <summary>
    /// The game's data tables, read from the GameData text asset in Init.
    /// </summary>
    public class DataManager : MonoBehaviour
    {
        #region Enum
        /// <summary>
        /// Same order as CharacterSystemManager.ECharacterClass, since the code casts one to the other.
        /// </summary>
        public enum EWeaponType
        {
            /// <summary>
            /// The values start at 0 and are used as indexes into WeaponPropertyTableArray, so
            /// inserting a member shifts every later type.
            /// </summary>
            Warrior = 0,
            Archer,
            Mage,
            Priest
        }

        public enum ELevelDifficulty
        {
            Easy = 0,
            Normal,
            Hard
        }

        public enum ERewardType
        {
            GameItem = 0,
            Reward
        }

        /// <summary>
        /// The data file lists the launcher rows of a weapon type in this order; so do the two enums below.
        /// </summary>
        public enum EWeaponLauncherProperty
        {
            /// <summary>
            /// Each value is the index of its row in LauncherPropertyDataArray; NumBullet (3) reads
            /// the fourth row.
            /// </summary>
            FireRate = 0,
            Spread,
            ForceShoot,
            NumBullet,
            AmmoMax,
            ReloadTime,
            MaxAimRange,
            DistanceLock,
            TimeToLock,
            AimDirction
        }

        public enum EWeaponProjectileProperty
        {
            /// <summary>
            /// Indexes ProjectilePropertyDataArray.
            /// </summary>
            Range = 0,
            Speed,
            SpeedMult,
            LifeTime,
            Damping,
            SpeedMax,
            TargetLockDirection,
            DistanceLock,
            DurationLock
        }

        public enum EWeaponDamageProperty
        {
            /// <summary>
            /// Indexes DamagePropertyDataArray.
            /// </summary>
            Damage = 0,
            Explosive,
            ExplosiveRadius,
            ExplosiveForce,
            TimeActive
        }
        #endregion

        #region Data Class
        /// <summary>
        /// Serializable lets JsonUtility fill nested objects of this class, and the field names
        /// must match the JSON keys exactly, spelling included.
        /// </summary>
        [System.Serializable]
        public class CharacterResourceViewData
        {
            public string[] PrefabResourceStr;
            public string[] MAT_ResourceStr;
        }

        [System.Serializable]
        public class CharacterUnitData
        {
            /// <summary>
            /// One entry a character class, indexed by ECharacterClass.
            /// </summary>
            public CharacterResourceViewData[] CharacterUnitViewDataArray;
            public CharacterResourceViewData MonsterResourceViewDataBase;
        }

        [System.Serializable]
        public class BuffPropertyData
        {
            public float BestValue;
            /// <summary>
            /// Read from a key spelled the same way; renaming the field stops it from loading.
            /// </summary>
            public float WorestValue;
            public float MinDataUnit;
        }

        [System.Serializable]
        public class WeaponPropertyData
        {
            public float MaxScore;
            public float MinScore;
            public float BestValue;
            public float WorestValue;
            public float MinDataUnit;
        }

        /// <summary>
        /// One weapon type's property rows, each array indexed by its property enum.
        /// </summary>
        [System.Serializable]
        public class WeaponPropertyTable
        {
            public WeaponPropertyData[] LauncherPropertyDataArray;
            public WeaponPropertyData[] ProjectilePropertyDataArray;
            public WeaponPropertyData[] DamagePropertyDataArray;
        }

        [System.Serializable]
        public class WeaponUnitData
        {
            public string PrefabResourceStr;
            public string[] SupportMATResourceStr;
        }

        [System.Serializable]
        public class WeaponUnitDataGroup
        {
            /// <summary>
            /// Init uses this as the dictionary key, so two groups with the same type make Init
            /// throw.
            /// </summary>
            public EWeaponType WeaponType;
            public WeaponUnitData[] WeaponUnitDataArray;
        }

        [System.Serializable]
        public class LevelData
        {
            public string MapTheme;
            public int MapX;
            public int MapY;
            public int PathMonsterCount;
            public int MonsterLevel;
            public int MonsterPowerMax;
            public int MonsterPowerMin;
            /// <summary>
            /// JSON keys are matched to field names as written, so this field keeps its spelling.
            /// </summary>
            public int RoomMonsterrCount_Warrior;
            public int RoomMonsterCount_Archer;
            public int RoomMonsterCount_Mage;
            public int RoomMonsterCount_Priest;
            public int MonsterCoinMin;
            public int MonsterCoinMax;
            public int AwardId;
            public int DrawBuffMaxCount;
            public float DrawBuffMaxRatio;
            public int DrawPowerMax_1;
            public int DrawPowerMin_1;
        }

        [System.Serializable]
        public class StageData
        {
            public LevelData[] LevelDataArray;
        }

        [System.Serializable]
        public class GameItemData
        {
            /// <summary>
            /// The key of GameItemDict, so it must be unique in the data.
            /// </summary>
            public int Id;
            public string SpriteImageNameStr;
            /// <summary>
            /// The store currency's item id that this game item gives.
            /// </summary>
            public string CurrencyItemId;
        }

        /// <summary>
        /// The three arrays are parallel: a GameItem entry gives item ParamArray[i] NumArray[i]
        /// times, a Reward entry gives reward ParamArray[i] NumArray[i] times.
        /// </summary>
        [System.Serializable]
        public class RewardData
        {
            /// <summary>
            /// The key of RewardDataDict, so it must be unique in the data.
            /// </summary>
            public int Id;
            public ERewardType[] RewardTypeEnumArray;
            public int[] ParamArray;
            public int[] NumArray;
        }

        /// <summary>
        /// The layout of the GameData file.
        /// </summary>
        [System.Serializable]
        public class GameData
        {
            public CharacterUnitData AllCharacterUnitData;
            public CharacterPawn.CharacterProperty[] CharacterInitPropertyArray;
            public CharacterPawn.CharacterProperty[] CharacterLvUpPropertyArray;
            public int[] CharacterLvUpCostArray;
            public BuffPropertyData[] BuffPropertyDataArray;
            public WeaponPropertyTable[] WeaponPropertyTableArray;
            public WeaponUnitDataGroup[] WeaponUnitDataGroupArray;
            public StageData[] StageDataArray;
            public GameItemData[] GameItemDataArray;
            public RewardData[] RewardDataArray;
            public int[] ReviveCostArray;
        }
        #endregion

        /// <summary>
        /// The public tables are the parsed objects themselves, not copies, so a change made
        /// through them is seen by every reader.
        /// </summary>
        public CharacterUnitData AllCharacterUnitData;
        /// <summary>
        /// Indexed by ECharacterClass.
        /// </summary>
        public CharacterPawn.CharacterProperty[] CharacterInitPropertyArray;
        public CharacterPawn.CharacterProperty[] CharacterLvUpPropertyArray;
        public int[] CharacterLvUpCostArray;
        /// <summary>
        /// Indexed by TeamSystemManager.EBuff.
        /// </summary>
        public BuffPropertyData[] BuffPropertyDataArray;
        /// <summary>
        /// Built in Init from WeaponUnitDataGroupArray; null before Init.
        /// </summary>
        public Dictionary<EWeaponType, WeaponUnitData[]> WeaponUnitDataDict;
        public StageData[] StageDataArray;
        /// <summary>
        /// Keyed by GameItemData.Id.
        /// </summary>
        public Dictionary<int, GameItemData> GameItemDict;

        /// <summary>
        /// Indexed by EWeaponType.
        /// </summary>
        private WeaponPropertyTable[] WeaponPropertyTableArray;
        /// <summary>
        /// Reached only through GetRewardData.
        /// </summary>
        private Dictionary<int, RewardData> RewardDataDict;
        /// <summary>
        /// Read only through GetRevieCost, which expects at least one price.
        /// </summary>
        private int[] ReviveCostArray;

        #region Public
        public void Init()
        {
            // Resources.Load returns null when no GameData text asset exists, and the next line
            // then throws.
            TextAsset theTA = Resources.Load<TextAsset>("GameData");
            // JsonUtility leaves any field that has no matching key at its default value.
            GameData theGD = JsonUtility.FromJson<GameData>(theTA.text);

            AllCharacterUnitData = theGD.AllCharacterUnitData;
            CharacterInitPropertyArray = theGD.CharacterInitPropertyArray;
            CharacterLvUpPropertyArray = theGD.CharacterLvUpPropertyArray;
            CharacterLvUpCostArray = theGD.CharacterLvUpCostArray;
            BuffPropertyDataArray = theGD.BuffPropertyDataArray;
            StageDataArray = theGD.StageDataArray;
            WeaponPropertyTableArray = theGD.WeaponPropertyTableArray;
            ReviveCostArray = theGD.ReviveCostArray;

            WeaponUnitDataDict = new Dictionary<EWeaponType, WeaponUnitData[]>();
            // Add throws on a repeated key, so the data must list each weapon type at most once; a
            // type the data omits is missing from the dictionary.
            foreach (WeaponUnitDataGroup theWUDG in theGD.WeaponUnitDataGroupArray)
            {
                WeaponUnitDataDict.Add(theWUDG.WeaponType, theWUDG.WeaponUnitDataArray);
            }

            GameItemDict = new Dictionary<int, GameItemData>();
            foreach (GameItemData theGID in theGD.GameItemDataArray)
            {
                // A repeated item Id throws here and stops Init.
                GameItemDict.Add(theGID.Id, theGID);
            }

            RewardDataDict = new Dictionary<int, RewardData>();
            foreach (RewardData theRD in theGD.RewardDataArray)
            {
                // A repeated reward Id throws here in the same way.
                RewardDataDict.Add(theRD.Id, theRD);
            }
        }

        public WeaponPropertyData GetWeaponLauncherPropertyData(EWeaponType theWT, EWeaponLauncherProperty theWLP)
        {
            // Two index steps: Archer (1) with NumBullet (3) reads
            // WeaponPropertyTableArray[1].LauncherPropertyDataArray[3]. An array shorter than its
            // enum throws.
            return WeaponPropertyTableArray[(int)theWT].LauncherPropertyDataArray[(int)theWLP];
        }

        public WeaponPropertyData GetWeaponProjectilePropertyData(EWeaponType theWT, EWeaponProjectileProperty theWPP)
        {
            // The same two-step indexing, into the projectile rows.
            return WeaponPropertyTableArray[(int)theWT].ProjectilePropertyDataArray[(int)theWPP];
        }

        public WeaponPropertyData GetWeaponDamagePropertyData(EWeaponType theWT, EWeaponDamageProperty theWDP)
        {
            // The same two-step indexing, into the damage rows.
            return WeaponPropertyTableArray[(int)theWT].DamagePropertyDataArray[(int)theWDP];
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public RewardData GetRewardData(int theRewardId)
        {
            RewardData theRD = null;

            // TryGetValue sets theRD to null when the id is missing, so no exception is raised.
            RewardDataDict.TryGetValue(theRewardId, out theRD);

            return theRD;
        }

        /// <summary>
        /// The price of the next revive; past the end of the list the last price holds.
        /// </summary>
        public int GetRevieCost(int theRevivedTime)
        {
            // With prices {10, 20, 40}, time 0 costs 10 and time 1 costs 20, while time 5 is
            // clamped to index 2 and costs 40. An empty array makes the index -1 and throws, as
            // does a negative time.
            return ReviveCostArray[System.Math.Min(theRevivedTime, ReviveCostArray.Length - 1)];
        }
        #endregion
    }
}
