/*
 * Persists the player's team units and team slots with sqlite-net. Init opens the database file,
 * creates the five tables and empties them on a first run, so it must run before any other method;
 * OnDestroy closes the connection. AddTeamUnitToBag reads a unit's components into a character
 * row, a weapon row and a buff row, then links the three with one Table_TeamUnit row. The load
 * methods follow those ids back, and DeleteTeamUnitData removes all four rows along with any team
 * slot that points at the unit. Buffs are stored as comma-separated strings through the Table_Buff
 * converters.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using SQLite;

namespace TorvaVia
{
    /// <summary>
    /// The player's team units (the bag) and the three team slots, in an SQLite file under
    /// Application.persistentDataPath.
    /// </summary>
    public class DBSystemManager : MonoBehaviour
    {
        /// <summary>
        /// A relative name that Init joins to the persistent data path, so every run opens the same
        /// file.
        /// </summary>
        private static string DBFileNameStr = "TorvaVia.db";

        /// <summary>
        /// Null until Init runs; every other method that touches the database uses it without a
        /// check.
        /// </summary>
        private SQLiteConnection DB;

        #region Unity
        void OnDestroy()
        {
            // The component can be destroyed before Init has run, and then there is no connection
            // to close.
            if (null != DB)
            {
                DB.Close();
            }
        }
        #endregion

        #region Public
        public void Init()
        {
            // The folder must exist before SQLite can create the file in it; the call does nothing
            // if the folder is already there.
            Directory.CreateDirectory(Application.persistentDataPath);
            DB = new SQLiteConnection(Path.Combine(Application.persistentDataPath, DBFileNameStr));

            // CreateTable adds a table only when it is missing, so rows saved in earlier runs
            // survive.
            DB.CreateTable<Table_Character>();
            DB.CreateTable<Table_Weapon>();
            DB.CreateTable<Table_Buff>();
            DB.CreateTable<Table_TeamUnit>();
            DB.CreateTable<Table_PlayerTeam>();

            // A first run (no saved data, or after GameDataClear) starts a fresh game.
            if (ServicePlayerData.IsFirstRun())
            {
                // The rows are cleared rather than the file deleted, so the tables created above
                // stay in place.
                DB.DeleteAll<Table_Character>();
                DB.DeleteAll<Table_Weapon>();
                DB.DeleteAll<Table_Buff>();
                DB.DeleteAll<Table_TeamUnit>();
                DB.DeleteAll<Table_PlayerTeam>();

                ServicePlayerData.ClearStageLevelsData();
                ServicePlayerData.ClearPlayerEquipData();
                ServicePlayerData.SetFirstRun(false);
            }
        }

        /// <summary>
        /// Stores what TeamSystemManager.GenerateTeamUnitByDB needs to rebuild the unit: its
        /// class, level, look, buffs and the weapon values that GenerateWeaponByDB reads back.
        /// </summary>
        public void AddTeamUnitToBag(GameObject theTeamUnitGO)
        {
            // All components are looked up first; a RayShoot, MeleeAttack or mover that the
            // missile lacks comes back null, and that decides which branch below runs.
            CharacterPawn theCP = theTeamUnitGO.GetComponent<CharacterPawn>();
            PawnGenerateSupport thePGS = theTeamUnitGO.GetComponent<PawnGenerateSupport>();
            WeaponLauncher theWL = theTeamUnitGO.GetComponent<PawnWeapon>().WeaponLauncher;
            GameObject theMissileGO = theWL.Missile;
            RayShoot theRS = theMissileGO.GetComponent<RayShoot>();
            MeleeAttack theMA = theMissileGO.GetComponent<MeleeAttack>();
            MoverBullet theMB = theMissileGO.GetComponent<MoverBullet>();
            MoverMissile theMM = theMissileGO.GetComponent<MoverMissile>();

            // New rows have Id 0 until sqlite-net writes the assigned key into them on Insert.
            Table_Character theTC = new Table_Character();
            Table_Weapon theTW = new Table_Weapon();
            Table_Buff theTB = new Table_Buff();

            // Stored as the enum's name, not its number.
            theTC.Class = theCP.CharacterClassEnum.ToString();
            theTC.Lv = theCP.CharacterLevel;
            theTC.ViewPrefab = thePGS.CharacterViewPrefab;
            theTC.ViewMAT = thePGS.CharacterViewMAT;

            theTW.ViewPrefab = thePGS.WeaponViewPrefab;
            theTW.ViewMAT = thePGS.WeaponViewMAT;
            theTW.FireRate = theWL.FireRate;
            theTW.NumBullet = theWL.NumBullet;
            theTW.AimDiction = theWL.AimDirection;

            // Same branch order as WeaponSystemManager: RayShoot, then MeleeAttack, then a mover
            // with its Damage.
            if (null != theRS)
            {
                // A ray weapon keeps only range and damage; Speed, LifeTime and the explosion
                // columns stay 0.
                theTW.Range = theRS.Range;
                theTW.Damage = theRS.Damage;
            }
            else if (null != theMA)
            {
                // A melee weapon keeps only damage, and every other weapon column stays 0.
                theTW.Damage = theMA.Damage;
            }
            else
            {
                // Otherwise the missile is treated as a projectile; if it has neither mover, Speed
                // and LifeTime stay 0.
                if (null != theMB)
                {
                    theTW.Speed = theMB.Speed;
                    theTW.LifeTime = theMB.Lifetime;
                }
                else if (null != theMM)
                {
                    theTW.Speed = theMM.Speed;
                    theTW.LifeTime = theMM.LifeTime;
                }

                // This branch reads the Damage component without a null check, so a projectile
                // missile is expected to carry one.
                Damage theD = theMissileGO.GetComponent<Damage>();

                theTW.Damage = theD.Damage;
                // The bool is kept as 1 or 0 in a float column.
                theTW.Explosive = theD.Explosive ? 1 : 0;
                theTW.ExplosiveRadius = theD.ExplosionRadius;
                theTW.TimeActive = theD.TimeActive;
            }

            // There are five fixed columns. A shorter buff array leaves the rest null, so a unit
            // with two buffs stores BuffStr_3 to BuffStr_5 as null.
            theTB.BuffStr_1 = GetBuffStr(theCP.BuffPropertyArray, 0);
            theTB.BuffStr_2 = GetBuffStr(theCP.BuffPropertyArray, 1);
            theTB.BuffStr_3 = GetBuffStr(theCP.BuffPropertyArray, 2);
            theTB.BuffStr_4 = GetBuffStr(theCP.BuffPropertyArray, 3);
            theTB.BuffStr_5 = GetBuffStr(theCP.BuffPropertyArray, 4);

            // One transaction, so a failed insert leaves none of the four rows behind.
            DB.RunInTransaction(() =>
            {
                DB.Insert(theTC);
                DB.Insert(theTW);
                DB.Insert(theTB);
                // This depends on the three inserts above, because each Insert has just set
                // theTC.Id, theTW.Id and theTB.Id.
                DB.Insert(new Table_TeamUnit()
                {
                    CharacterId = theTC.Id,
                    WeaponId = theTW.Id,
                    BuffId = theTB.Id
                });
            });
        }

        public void LoadTeamUnitData(long theTeamUnitID, ref Table_Character theTC, ref Table_Weapon theTW, ref Table_Buff theTB)
        {
            // Get throws when a row is missing, so this expects an existing id, such as one from
            // LoadTeamUnitID or LoadPlayerTeamUnitID.
            Table_TeamUnit theTU = DB.Get<Table_TeamUnit>(theTeamUnitID);

            // The ref arguments are replaced outright; whatever the caller passed in is never
            // read.
            theTC = DB.Get<Table_Character>(theTU.CharacterId);
            theTW = DB.Get<Table_Weapon>(theTU.WeaponId);
            theTB = DB.Get<Table_Buff>(theTU.BuffId);
        }

        /// <summary>
        /// Null when there is no such team unit.
        /// </summary>
        public Table_Character GetTable_Character(long theTeamUnitID)
        {
            // Unlike Get, Find returns null for a missing key, which lets this method return null
            // instead of throwing.
            Table_TeamUnit theTU = DB.Find<Table_TeamUnit>(theTeamUnitID);

            if (null == theTU)
            {
                return null;
            }

            return DB.Find<Table_Character>(theTU.CharacterId);
        }

        public long LoadCharacterUID(long theTeamUnitID)
        {
            // Throws for an unknown team unit id.
            return DB.Get<Table_TeamUnit>(theTeamUnitID).CharacterId;
        }

        public int LoadCharacterLv(long theCharacterUID)
        {
            return DB.Get<Table_Character>(theCharacterUID).Lv;
        }

        public void SaveCharacterLv(long theCharacterUID, int theLv)
        {
            // Changes only Lv; an unknown id updates no row and raises no error.
            DB.Execute("UPDATE Table_Character SET Lv = ? WHERE Id = ?", theLv, theCharacterUID);
        }

        /// <summary>
        /// The bag lists the team units in the order they were added, from 1; -1 past its end.
        /// </summary>
        public long LoadTeamUnitID(int theBagIndex)
        {
            // Bag index 1 becomes OFFSET 0, the smallest Id. Ids can have gaps after deletions, so
            // a bag index is a position and not an Id: with units 1, 4 and 7 left, index 2 gives 4
            // and index 4 finds no row.
            Table_TeamUnit theTU = DB.FindWithQuery<Table_TeamUnit>("SELECT * FROM Table_TeamUnit ORDER BY Id LIMIT 1 OFFSET ?", theBagIndex - 1);

            if (null == theTU)
            {
                return -1;
            }

            return theTU.Id;
        }

        public int GetVaildBagUnitCount()
        {
            // Counts every team unit, including units placed in a team slot.
            return DB.Table<Table_TeamUnit>().Count();
        }

        public bool IsTeamUnitInTeam(long theTeamUnitID)
        {
            // True when any slot row refers to the unit.
            return 0 < DB.Table<Table_PlayerTeam>().Where(t => t.TeamUnitID == theTeamUnitID).Count();
        }

        /// <summary>
        /// Deletes the team unit with its character, weapon and buff rows; a team slot that held
        /// it becomes empty.
        /// </summary>
        public void DeleteTeamUnitData(long theTeamUnitID)
        {
            // This runs outside the transaction, so an unknown id throws here and nothing is
            // deleted.
            Table_TeamUnit theTU = DB.Get<Table_TeamUnit>(theTeamUnitID);

            DB.RunInTransaction(() =>
            {
                DB.Delete<Table_Character>(theTU.CharacterId);
                DB.Delete<Table_Weapon>(theTU.WeaponId);
                DB.Delete<Table_Buff>(theTU.BuffId);
                DB.Delete<Table_TeamUnit>(theTU.Id);
                // Clears every slot that holds the unit, so LoadPlayerTeamUnitID then returns -1
                // for those slots.
                DB.Execute("DELETE FROM Table_PlayerTeam WHERE TeamUnitID = ?", theTeamUnitID);
            });
        }

        /// <summary>
        /// The team unit in slot theTeamNO (1 to 3); -1 for an empty slot.
        /// </summary>
        public long LoadPlayerTeamUnitID(int theTeamNO)
        {
            // TeamNO is the primary key, so the slot number is looked up directly.
            Table_PlayerTeam thePT = DB.Find<Table_PlayerTeam>(theTeamNO);

            if (null == thePT)
            {
                return -1;
            }

            return thePT.TeamUnitID;
        }

        public void SavePlayerTeamUnitID(int theTeamNO, long theTeamUnitID)
        {
            // InsertOrReplace keys on TeamNO, so the slot's previous unit is replaced; the unit id
            // is stored as given, without a check that it exists.
            DB.InsertOrReplace(new Table_PlayerTeam()
            {
                TeamNO = theTeamNO,
                TeamUnitID = theTeamUnitID
            });
        }
        #endregion

        #region Private
        private string GetBuffStr(CharacterPawn.BuffProperty[] theBPArray, int theIndex)
        {
            // A missing array, or an index past its end, gives an empty buff column.
            if (null == theBPArray || theIndex >= theBPArray.Length)
            {
                return null;
            }

            return Table_Buff.ConvertToBuffStr(theBPArray[theIndex]);
        }
        #endregion
    }

    /// <summary>
    /// One row for each team unit's character; SaveCharacterLv changes Lv after the insert.
    /// </summary>
    public class Table_Character
    {
        /// <summary>
        /// SQLite assigns this on insert, and Table_TeamUnit.CharacterId refers to it.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        /// <summary>
        /// The CharacterSystemManager.ECharacterClass name.
        /// </summary>
        public string Class { get; set; }
        public int Lv { get; set; }
        public string ViewPrefab { get; set; }
        public string ViewMAT { get; set; }
    }

    /// <summary>
    /// Any weapon column that AddTeamUnitToBag's chosen branch does not fill stays 0.
    /// </summary>
    public class Table_Weapon
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string ViewPrefab { get; set; }
        public string ViewMAT { get; set; }
        public float FireRate { get; set; }
        public float NumBullet { get; set; }
        public float AimDiction { get; set; }
        public float Range { get; set; }
        public float Damage { get; set; }
        public float Speed { get; set; }
        public float LifeTime { get; set; }
        /// <summary>
        /// 1 for an explosive shot, else 0.
        /// </summary>
        public float Explosive { get; set; }
        public float ExplosiveRadius { get; set; }
        public float TimeActive { get; set; }
    }

    /// <summary>
    /// Up to five buffs, each stored as "BuffEnum,CharacterClass,Value"; null for an empty slot.
    /// </summary>
    public class Table_Buff
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string BuffStr_1 { get; set; }
        public string BuffStr_2 { get; set; }
        public string BuffStr_3 { get; set; }
        public string BuffStr_4 { get; set; }
        public string BuffStr_5 { get; set; }

        /// <summary>
        /// Null for an empty string.
        /// </summary>
        public static CharacterPawn.BuffProperty ConvertToBuffProperty(string theStr)
        {
            // The strings come from ConvertToBuffStr; a null or empty column means no buff.
            if (string.IsNullOrEmpty(theStr))
            {
                return null;
            }

            // Expects three parts. The value is written with the invariant culture, so a decimal
            // comma cannot add a fourth part. Enum.Parse throws for a name that the enums no
            // longer contain.
            string[] theParts = theStr.Split(',');
            CharacterPawn.BuffProperty theBP = new CharacterPawn.BuffProperty();

            theBP.BuffEnum = (TeamSystemManager.EBuff)Enum.Parse(typeof(TeamSystemManager.EBuff), theParts[0]);
            theBP.CharacterClass = (CharacterSystemManager.ECharacterClass)Enum.Parse(typeof(CharacterSystemManager.ECharacterClass), theParts[1]);
            theBP.Value = float.Parse(theParts[2], CultureInfo.InvariantCulture);

            return theBP;
        }

        internal static string ConvertToBuffStr(CharacterPawn.BuffProperty theBP)
        {
            // The invariant culture writes 1.5 as "1.5" in every locale, and the Split in
            // ConvertToBuffProperty relies on this.
            return theBP.BuffEnum.ToString() + "," + theBP.CharacterClass.ToString() + "," + theBP.Value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// One team unit in the bag: its character, weapon and buff rows.
    /// </summary>
    public class Table_TeamUnit
    {
        /// <summary>
        /// The key that bag positions, team slots and the load and delete methods all refer to.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public long CharacterId { get; set; }
        public long WeaponId { get; set; }
        public long BuffId { get; set; }
    }

    /// <summary>
    /// A team slot (TeamNO 1 to 3) and the team unit in it; no row for an empty slot.
    /// </summary>
    public class Table_PlayerTeam
    {
        /// <summary>
        /// Not auto-incremented: the slot number itself is the key, so each slot has at most one
        /// row.
        /// </summary>
        [PrimaryKey]
        public int TeamNO { get; set; }
        public long TeamUnitID { get; set; }
    }
}
