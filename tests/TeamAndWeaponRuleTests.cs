/*
 * Checks the numeric rules behind team buffs, buff rolls and weapon rolls against the rows that
 * DataManager holds. The constructor calls StartGame, and xUnit builds a new instance for each
 * test, so StartGame runs before every test. Rolled values are checked in two ways. Each must lie
 * within a bound computed from its row, and OnGrid requires it to sit a whole number of
 * MinDataUnit steps above WorestValue.
 */
using System;
using UnityEngine;
using Xunit;
using B = TorvaVia.TeamSystemManager.EBuff;
using CC = TorvaVia.CharacterSystemManager.ECharacterClass;
using WT = TorvaVia.DataManager.EWeaponType;

namespace TorvaVia.Tests
{
    /// <summary>
    /// Team buffs with the team-wide Buff slot, buff rolls, and weapon rolls in a score window.
    /// </summary>
    public class TeamAndWeaponRuleTests : GameTest
    {
        public TeamAndWeaponRuleTests()
        {
            StartGame();
        }

        /// <summary>
        /// Passes when the value sits a whole number of steps above the worst value, within 0.001
        /// of a step. With worst 1 and unit 0.5, the value 2.5 is 3 steps and passes, while 2.6 is
        /// 3.2 steps and fails.
        /// </summary>
        private static void OnGrid(float theValue, float theWorst, float theUnit)
        {
            double theSteps = (theValue - theWorst) / theUnit;
            Assert.True(Math.Abs(theSteps - Math.Round(theSteps)) < 1e-3, theValue + " is off the grid");
        }

        [Fact]
        public void GeneratedUnit_PushesItsBuffsIntoTheTeamTotals()
        {
            TeamSystemManager theTSM = Game_Common.TeamSystemManager;
            // A level 1 Archer rolled with scores 0 to 100; its buffs reach the team totals during
            // generation, without any explicit push here.
            GameObject theUnit = theTSM.GenerateTeamUnit(CC.Archer, 1, 5, 1f, WT.Archer, 100, 0);
            CharacterPawn.BuffProperty[] theBuffs = theUnit.GetComponent<CharacterPawn>().BuffPropertyArray;
            Assert.NotEmpty(theBuffs);

            // For each buff kind, the expected total sums only the entries for the Archer class or
            // the team-wide Buff class, and it must match GetBuffValue to four decimal places.
            foreach (B theBuff in Enum.GetValues(typeof(B)))
            {
                float theExpected = 0;
                foreach (CharacterPawn.BuffProperty theBP in theBuffs)
                {
                    if (theBuff == theBP.BuffEnum && (CC.Archer == theBP.CharacterClass || CC.Buff == theBP.CharacterClass))
                    {
                        theExpected += theBP.Value;
                    }
                }
                Assert.Equal(theExpected, theTSM.GetBuffValue(theUnit, theBuff), 4);
            }
        }

        [Fact]
        public void RandomBuffValue_OnMinDataUnitGrid_WithinWorstAndScaledBest()
        {
            foreach (B theBuff in Enum.GetValues(typeof(B)))
            {
                DataManager.BuffPropertyData theRow = Game_Common.DataManager.BuffPropertyDataArray[(int)theBuff];
                for (int i = 0; i < 20; i++)
                {
                    // With the 0.5 argument, each of twenty rolls per buff must lie between the
                    // worst value and half the best, with 1e-4 allowed for float error, and must
                    // sit on the MinDataUnit grid.
                    float theValue = Game_Common.CharacterSystemManager.RandomBuffValue(theBuff, 0.5f);
                    Assert.InRange(theValue, theRow.WorestValue, theRow.BestValue * 0.5f + 1e-4f);
                    OnGrid(theValue, theRow.WorestValue, theRow.MinDataUnit);
                }
            }
        }

        [Fact]
        public void WeaponRoll_InsideTheScoreWindow_SnappedToMinDataUnit()
        {
            DataManager theDM = Game_Common.DataManager;
            for (int n = 0; n < 5; n++)
            {
                // A max score above the rows' MaxScore is held at MaxScore.
                WeaponLauncher theWL = Game_Common.WeaponSystemManager.GenerateWeapon(WT.Archer, 150, 50, "Enemy").GetComponent<WeaponLauncher>();
                MoverBullet theMB = theWL.Missile.GetComponent<MoverBullet>();
                Damage theD = theWL.Missile.GetComponent<Damage>();
                (DataManager.WeaponPropertyData row, float value)[] theRolls =
                {
                    (theDM.GetWeaponLauncherPropertyData(WT.Archer, DataManager.EWeaponLauncherProperty.FireRate), theWL.FireRate),
                    (theDM.GetWeaponLauncherPropertyData(WT.Archer, DataManager.EWeaponLauncherProperty.Spread), theWL.Spread),
                    (theDM.GetWeaponLauncherPropertyData(WT.Archer, DataManager.EWeaponLauncherProperty.ReloadTime), theWL.ReloadTime),
                    (theDM.GetWeaponLauncherPropertyData(WT.Archer, DataManager.EWeaponLauncherProperty.DistanceLock), theWL.DistanceLock),
                    (theDM.GetWeaponLauncherPropertyData(WT.Archer, DataManager.EWeaponLauncherProperty.AimDirction), theWL.AimDirection),
                    (theDM.GetWeaponProjectilePropertyData(WT.Archer, DataManager.EWeaponProjectileProperty.Speed), theMB.Speed),
                    (theDM.GetWeaponProjectilePropertyData(WT.Archer, DataManager.EWeaponProjectileProperty.SpeedMult), theMB.SpeedMult),
                    (theDM.GetWeaponDamagePropertyData(WT.Archer, DataManager.EWeaponDamageProperty.Damage), theD.Damage),
                    (theDM.GetWeaponDamagePropertyData(WT.Archer, DataManager.EWeaponDamageProperty.ExplosiveRadius), theD.ExplosionRadius),
                    (theDM.GetWeaponDamagePropertyData(WT.Archer, DataManager.EWeaponDamageProperty.TimeActive), theD.TimeActive),
                };
                foreach ((DataManager.WeaponPropertyData row, float value) theRoll in theRolls)
                {
                    DataManager.WeaponPropertyData theRow = theRoll.row;
                    // The window's ends mapped from scores onto values, then put on the grid the
                    // same way (snapping never reorders values).
                    Func<float, double> theBound = s =>
                    {
                        // Maps a score linearly onto the row's value range and then truncates it
                        // to the grid. For example, MinScore 0, MaxScore 100, worst 10, best 30
                        // and unit 1 map a score of 50 to 20 and a score of 75 to 25.
                        double theRaw = (s - theRow.MinScore) / (theRow.MaxScore - theRow.MinScore) * (theRow.BestValue - theRow.WorestValue) + theRow.WorestValue;
                        return theRow.WorestValue + theRow.MinDataUnit * (int)((theRaw - theRow.WorestValue) / theRow.MinDataUnit);
                    };
                    // Min and Max cover rows whose best value is below the worst, where a higher
                    // score gives a lower value. The upper end uses MaxScore because the max score
                    // of 150 is held there.
                    double theLow = Math.Min(theBound(50), theBound(theRow.MaxScore));
                    double theHigh = Math.Max(theBound(50), theBound(theRow.MaxScore));
                    Assert.InRange(theRoll.value, theLow - 1e-4, theHigh + 1e-4);
                    OnGrid(theRoll.value, theRow.WorestValue, theRow.MinDataUnit);
                }
            }
        }

        [Fact]
        public void WeaponRoll_EqualScoresGiveWorestValue()
        {
            // The test relies on the returned row being shared with the generator. When MinScore
            // equals MaxScore, the roll must give WorestValue, here 17, whatever the scores passed
            // in.
            DataManager.WeaponPropertyData theRow = Game_Common.DataManager.GetWeaponDamagePropertyData(WT.Archer, DataManager.EWeaponDamageProperty.Damage);
            theRow.MaxScore = 50;
            theRow.MinScore = 50;
            theRow.WorestValue = 17;

            GameObject theWeapon = Game_Common.WeaponSystemManager.GenerateWeapon(WT.Archer, 100, 0, "Enemy");
            Assert.Equal(17, theWeapon.GetComponent<WeaponLauncher>().Missile.GetComponent<Damage>().Damage);
        }
    }
}
