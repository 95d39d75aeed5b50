/*
 * Exercises the game's systems end to end, either after StartGame or after loading the Test scene:
 * unit generation, saving a unit to the bag database and rebuilding it, team buff totals, stage
 * selection and unlocking, reward grants through the store inventory, and the random noise and
 * props placed on dungeon tiles. Units come from TeamSystemManager or MonsterSystemManager. Their
 * weapon is reached through the WeaponLauncher held by PawnWeapon, whose inactive Missile child
 * carries the projectile's Damage or RayShoot settings. Destruction checks destroy an object, run
 * one frame so the destroy takes effect, and then rely on Unity's bool test of a destroyed object
 * returning false.
 */
using System.Collections.Generic;
using System.Linq;
using ProD;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace TorvaVia.Tests
{
    public class SystemJobTests : GameTest
    {
        /// <summary>
        /// Reaches a unit's weapon launcher; it assumes the object carries a PawnWeapon component.
        /// </summary>
        private static WeaponLauncher LauncherOf(GameObject theGO)
        {
            return theGO.GetComponent<PawnWeapon>().WeaponLauncher;
        }

        [Fact]
        public void UnitGeneration_LookPropertiesBuffsAndWeaponInScoreWindow()
        {
            StartGame();
            // Generates a level 5 player Archer whose Archer weapon is rolled in the score window
            // 50 to 100.
            GameObject theUnit = Game_Common.TeamSystemManager.GenerateTeamUnit(CharacterSystemManager.ECharacterClass.Archer,
                5, 5, 1.0f, DataManager.EWeaponType.Archer, 100, 50);

            CharacterPawn thePawn = theUnit.GetComponent<CharacterPawn>();
            PawnGenerateSupport theSupport = theUnit.GetComponent<PawnGenerateSupport>();
            Assert.Equal("PlayerTeam", theUnit.tag);
            Assert.Equal(CharacterSystemManager.ECharacterClass.Archer, thePawn.CharacterClassEnum);
            Assert.Equal(5, thePawn.CharacterLevel);
            DataManager theDM = Game_Common.DataManager;
            // Health at level 5 is the initial health plus four level-up increments, so level 1
            // adds none; the test reads row 1 of both property arrays for the Archer.
            Assert.Equal(theDM.CharacterInitPropertyArray[1].Health + 4 * theDM.CharacterLvUpPropertyArray[1].Health, thePawn.Property.Health);
            Assert.Equal("Char_Archer", theSupport.CharacterViewPrefab);
            Assert.StartsWith("MAT_Char_", theSupport.CharacterViewMAT);
            Assert.Equal("Weapon_Bow", theSupport.WeaponViewPrefab);
            // A player unit rolls between one and five buffs, and each value must lie within its
            // buff row's worst and best values.
            Assert.InRange(thePawn.BuffPropertyArray.Length, 1, 5);
            Assert.All(thePawn.BuffPropertyArray, b => Assert.InRange(b.Value, theDM.BuffPropertyDataArray[(int)b.BuffEnum].WorestValue, theDM.BuffPropertyDataArray[(int)b.BuffEnum].BestValue));

            // Archer damage runs 10..30 over scores 0..100, so scores 50..100 give 20..30.
            WeaponLauncher theWL = LauncherOf(theUnit);
            Damage theDamage = theWL.Missile.GetComponent<Damage>();
            Assert.InRange(theDamage.Damage, 20, 30);
            // The player's missile targets only the Enemy tag, and searching the unit's children
            // finds the same launcher that PawnWeapon holds.
            Assert.Equal(new[] { "Enemy" }, theDamage.TargetTag);
            Assert.Same(theWL, theUnit.GetComponentInChildren<WeaponLauncher>());
            // The missile template is an inactive child of the weapon and goes with the unit.
            GameObject theTemplate = theWL.Missile;
            Assert.False(theTemplate.activeSelf);
            // Destroying the unit and running one frame also destroys the template, so the
            // template object then tests false.
            Object.Destroy(theUnit);
            Run("frames 1");
            Assert.False(theTemplate);

            // A monster Priest heals its own side.
            GameObject theMonster = Game_Common.MonsterSystemManager.GenerateMonsterUnit(CharacterSystemManager.ECharacterClass.Priest,
                2, DataManager.EWeaponType.Priest, 20, 0);
            // Monsters get the Enemy tag and no buff array at all, null rather than empty. The
            // Priest's RayShoot targets Enemy, which is the monster's own tag.
            Assert.Equal("Enemy", theMonster.tag);
            Assert.Null(theMonster.GetComponent<CharacterPawn>().BuffPropertyArray);
            Assert.Equal(new[] { "Enemy" }, LauncherOf(theMonster).Missile.GetComponent<RayShoot>().TargetTag);
        }

        [Fact]
        public void UnitStorage_BagUnitRebuiltTheSameFromDatabase()
        {
            StartGame();
            GameObject theUnit = Game_Common.TeamSystemManager.GenerateTeamUnit(CharacterSystemManager.ECharacterClass.Mage,
                7, 5, 1.0f, DataManager.EWeaponType.Mage, 90, 10);
            // The rolled buffs are replaced with one known team-wide Armor buff, so the rebuilt
            // copy can be compared value for value.
            theUnit.GetComponent<CharacterPawn>().BuffPropertyArray = new[]
            {
                new CharacterPawn.BuffProperty { BuffEnum = TeamSystemManager.EBuff.CharacterProperty_Armor, CharacterClass = CharacterSystemManager.ECharacterClass.Buff, Value = 2.5f },
            };
            // The unit is read back as id 1, so the test relies on it being the first unit saved
            // to the bag after StartGame.
            Game_Common.DBSystemManager.AddTeamUnitToBag(theUnit);

            GameObject theCopy = Game_Common.TeamSystemManager.GenerateTeamUnitByDB(Game_Common.DBSystemManager.LoadTeamUnitID(1));

            CharacterPawn theA = theUnit.GetComponent<CharacterPawn>(), theB = theCopy.GetComponent<CharacterPawn>();
            PawnGenerateSupport theSA = theUnit.GetComponent<PawnGenerateSupport>(), theSB = theCopy.GetComponent<PawnGenerateSupport>();
            Assert.Equal(theA.CharacterClassEnum, theB.CharacterClassEnum);
            Assert.Equal(7, theB.CharacterLevel);
            Assert.Equal(theA.Property.Armor, theB.Property.Armor);
            // The body and weapon prefabs and materials of the rebuilt unit must come back equal
            // to those of the saved unit.
            Assert.Equal((theSA.CharacterViewPrefab, theSA.CharacterViewMAT, theSA.WeaponViewPrefab, theSA.WeaponViewMAT),
                (theSB.CharacterViewPrefab, theSB.CharacterViewMAT, theSB.WeaponViewPrefab, theSB.WeaponViewMAT));
            CharacterPawn.BuffProperty theBuff = Assert.Single(theB.BuffPropertyArray);
            Assert.Equal((TeamSystemManager.EBuff.CharacterProperty_Armor, CharacterSystemManager.ECharacterClass.Buff, 2.5f),
                (theBuff.BuffEnum, theBuff.CharacterClass, theBuff.Value));

            // Launcher, missile mover and damage values are each compared as one tuple, so any
            // single field that differs fails the assertion.
            WeaponLauncher theWA = LauncherOf(theUnit), theWB = LauncherOf(theCopy);
            Assert.Equal((theWA.FireRate, theWA.NumBullet, theWA.AimDirection), (theWB.FireRate, theWB.NumBullet, theWB.AimDirection));
            MoverMissile theMA = theWA.Missile.GetComponent<MoverMissile>(), theMB = theWB.Missile.GetComponent<MoverMissile>();
            Assert.Equal((theMA.Speed, theMA.LifeTime), (theMB.Speed, theMB.LifeTime));
            Damage theDA = theWA.Missile.GetComponent<Damage>(), theDB = theWB.Missile.GetComponent<Damage>();
            Assert.Equal((theDA.Damage, theDA.Explosive, theDA.ExplosionRadius, theDA.TimeActive), (theDB.Damage, theDB.Explosive, theDB.ExplosionRadius, theDB.TimeActive));
            Assert.Equal(new[] { "Enemy" }, theDB.TargetTag);
            // The copy's Damage sits on its missile, so destroying the copy and running one frame
            // leaves that component destroyed as well.
            Object.Destroy(theCopy);
            Run("frames 1");
            Assert.False(theDB);
        }

        [Fact]
        public void TeamBuffs_SumPerClassPlusTeamWideSlot_OnlyForTeam()
        {
            StartGame();
            TeamSystemManager theTSM = Game_Common.TeamSystemManager;
            // A level 1 Warrior whose rolled buffs are then overwritten with a Warrior Armor buff
            // of 2 and a team-wide Armor buff of 1 in the Buff class.
            GameObject theUnit = theTSM.GenerateTeamUnit(CharacterSystemManager.ECharacterClass.Warrior, 1, 0, 1.0f, DataManager.EWeaponType.Warrior, 10, 0);
            theUnit.GetComponent<CharacterPawn>().BuffPropertyArray = new[]
            {
                new CharacterPawn.BuffProperty { BuffEnum = TeamSystemManager.EBuff.CharacterProperty_Armor, CharacterClass = CharacterSystemManager.ECharacterClass.Warrior, Value = 2 },
                new CharacterPawn.BuffProperty { BuffEnum = TeamSystemManager.EBuff.CharacterProperty_Armor, CharacterClass = CharacterSystemManager.ECharacterClass.Buff, Value = 1 },
            };
            // Generating a unit pushes its rolled buffs into the totals, so clearing first makes
            // the sums below come only from this unit's array and the extra 0.5.
            theTSM.ClearTeamAllBuff();
            theTSM.PushBuffArray(theUnit);
            theTSM.PushBuffValue(TeamSystemManager.EBuff.CharacterProperty_Armor, CharacterSystemManager.ECharacterClass.Warrior, 0.5f);

            // A unit's total is its own class slot plus the team-wide Buff slot: Warrior 2 + 0.5
            // plus Buff 1 gives 3.5. A Priest, with nothing pushed for its class, gets only the
            // team-wide 1.
            Assert.Equal(3.5f, theTSM.GetBuffValue(theUnit, TeamSystemManager.EBuff.CharacterProperty_Armor));
            Assert.Equal(1f, theTSM.GetBuffValue(TeamSystemManager.EBuff.CharacterProperty_Armor, CharacterSystemManager.ECharacterClass.Priest));
            // A buff with nothing pushed sums to 0, and a unit not tagged PlayerTeam, or a null
            // unit, gets 0 whatever has been pushed.
            Assert.Equal(0f, theTSM.GetBuffValue(theUnit, TeamSystemManager.EBuff.CharacterProperty_HP_MAX));
            theUnit.tag = "Enemy";
            Assert.Equal(0f, theTSM.GetBuffValue(theUnit, TeamSystemManager.EBuff.CharacterProperty_Armor));
            Assert.Equal(0f, theTSM.GetBuffValue(null, TeamSystemManager.EBuff.CharacterProperty_Armor));

            // After clearing, the class-only lookup is back to 0 as well.
            theTSM.ClearTeamAllBuff();
            Assert.Equal(0f, theTSM.GetBuffValue(TeamSystemManager.EBuff.CharacterProperty_Armor, CharacterSystemManager.ECharacterClass.Warrior));
        }

        [Fact]
        public void Progress_FirstRunSelectionAndNextLevelUnlock()
        {
            StartGame();
            StageLevelsSystemManager theSLSM = Game_Common.StageLevelsSystemManager;
            // StartGame has already passed the first run, which stores 0 under the first-run key;
            // the default of 1 given to GetInt would show up if the key were absent.
            Assert.False(ServicePlayerData.IsFirstRun());
            Assert.Equal(0, PlayerPrefs.GetInt(ServicePlayerData.SaveStr_Prefix_FirstRun, 1));

            // Selecting saves both indexes to PlayerPrefs, and GetSelectedLevelData returns that
            // very entry of DataManager's stage data.
            theSLSM.SelectedStageLevel(1, 4);
            Assert.Equal(1, PlayerPrefs.GetInt(ServicePlayerData.SaveStr_Prefix_SelectedStageIndex, -1));
            Assert.Equal(4, PlayerPrefs.GetInt(ServicePlayerData.SaveStr_Prefix_SelectedLevelIndex, -1));
            Assert.Same(Game_Common.DataManager.StageDataArray[1].LevelDataArray[4], theSLSM.GetSelectedLevelData());

            // From level 0 of stage 0, unlocking the next level opens level 1 only, which raises
            // the saved level index from 0 to 1.
            theSLSM.SelectedStageLevel(0, 0);
            Assert.False(theSLSM.IfLevelUnLock(0, 1, DataManager.ELevelDifficulty.Easy));
            theSLSM.UnLockNextLevel();
            Assert.True(theSLSM.IfLevelUnLock(0, 1, DataManager.ELevelDifficulty.Easy));
            Assert.False(theSLSM.IfLevelUnLock(0, 2, DataManager.ELevelDifficulty.Easy));
            Assert.Equal(1, theSLSM.GetUnLockLevelIndex(0, DataManager.ELevelDifficulty.Easy));
        }

        [Fact]
        public void Rewards_ObtainRewardGrantsNestedItemsAndShowsThem()
        {
            StartGame();
            // The balances are read before the grant, so the checks hold whatever the store
            // already held.
            int theCoins = StoreInventory.GetItemBalance(QYStoreAssets.COIN_CURRENCY.ItemId);
            int theGems = StoreInventory.GetItemBalance(QYStoreAssets.GEM_CURRENCY.ItemId);

            // Reward 6: 20 gems and reward 4 (300 coins) twice.
            Game_Common.RewardSystemManager.ObtainReward(6);

            // Reward 4 counted twice gives 2 × 300 = 600 coins, and the grant also puts a
            // Congratulations! message on screen.
            Assert.Equal(theCoins + 600, StoreInventory.GetItemBalance(QYStoreAssets.COIN_CURRENCY.ItemId));
            Assert.Equal(theGems + 20, StoreInventory.GetItemBalance(QYStoreAssets.GEM_CURRENCY.ItemId));
            Assert.Contains("Congratulations!", Screen());
        }

        [Fact]
        public void DungeonDecoration_NoiseAndPropsOnPathAndWallTiles()
        {
            // The Test scene is loaded and one frame is run before its tiles are inspected.
            Load("Test");
            Run("frames 1");

            List<PathNoise> thePaths = Runner.SceneObjects.Select(g => g.GetComponent<PathNoise>()).Where(p => null != p).ToList();
            List<WallNoise> theWalls = Runner.SceneObjects.Select(g => g.GetComponent<WallNoise>()).Where(w => null != w).ToList();
            Assert.NotEmpty(thePaths);
            Assert.NotEmpty(theWalls);

            int theNoisyPaths = 0;
            foreach (PathNoise thePath in thePaths)
            {
                // A path tile's first four children are its noise parts. Only those with a
                // material count as noisy, and each of them must sit between -0.375 and -0.125 on
                // local z.
                List<Transform> theNoise = Enumerable.Range(0, 4).Select(i => thePath.transform.GetChild(i))
                    .Where(t => null != t.GetComponent<MeshRenderer>().material).ToList();
                theNoisyPaths += theNoise.Count > 0 ? 1 : 0;
                Assert.All(theNoise, t => Assert.InRange(t.localPosition.z, -0.375f, -0.125f));
            }

            int theNoisyWalls = 0;
            foreach (WallNoise theWall in theWalls)
            {
                // On a wall, the NoiseTopGO clones are top pieces, zero to four of them placed
                // between 0.438 and 0.55 on local y, while Prop clones sit low, between 0 and
                // 0.167.
                List<Transform> theChildren = Enumerable.Range(0, theWall.transform.childCount).Select(i => theWall.transform.GetChild(i)).ToList();
                List<Transform> theTops = theChildren.Where(t => "NoiseTopGO(Clone)" == t.name).ToList();
                Assert.All(theChildren.Where(t => "Prop(Clone)" == t.name), t => Assert.InRange(t.localPosition.y, 0f, 0.167f));
                theNoisyWalls += theTops.Count > 0 ? 1 : 0;
                Assert.InRange(theTops.Count, 0, 4);
                Assert.All(theTops, t => Assert.InRange(t.localPosition.y, 0.438f, 0.55f));
                // One top material a wall.
                Assert.True(theTops.Select(t => t.GetComponent<MeshRenderer>().material).Distinct().Count() <= 1);
            }

            // Noise is random, so more than a tenth of the tiles, but not all of them, must show
            // some; a rule that adds noise nowhere or everywhere fails.
            Assert.True(theNoisyPaths > thePaths.Count / 10 && theNoisyPaths < thePaths.Count, "path noise on " + theNoisyPaths);
            Assert.True(theNoisyWalls > theWalls.Count / 10 && theNoisyWalls < theWalls.Count, "wall noise on " + theNoisyWalls);

            // About one in ten of a tile's four spots gets a prop: under a path's noise part, on a wall itself.
            List<GameObject> theProps = Runner.SceneObjects.Where(g => "Prop(Clone)" == g.name).ToList();
            // Props must appear under both kinds of tile. A path's prop hangs from a noise part,
            // so its grandparent holds the PathNoise, while a wall's prop is a direct child of the
            // wall.
            Assert.Contains(theProps, g => null != g.transform.parent.parent && null != g.transform.parent.parent.GetComponent<PathNoise>());
            Assert.Contains(theProps, g => null != g.transform.parent.GetComponent<WallNoise>());
            // Props must stay below four fifths of a tile count each, computed as (paths + walls)
            // × 4 / 5; for example, 100 tiles allow at most 79 props.
            Assert.True(theProps.Count < (thePaths.Count + theWalls.Count) * 4 / 5, "props: " + theProps.Count);
        }
    }
}
