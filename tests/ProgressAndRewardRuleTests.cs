/*
 * Checks the saved-progress rules of the stage and level manager and the lookups on the reward
 * table. Each test calls StartGame first, so the managers reached through Game_Common exist.
 * Progress is read back both through the manager and directly through ServicePlayerData, whose
 * PlayerPrefs keys carry a difficulty suffix except on Easy. The unlock tests show three rules:
 * finishing level 8 of stage 0 opens stage 1, smaller unlocks never lower a saved index, and each
 * difficulty keeps its own keys. The reward test traces nested reward lists and shows that
 * positions past the end, or unknown ids, give an empty name and zero.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Difficulty = TorvaVia.DataManager.ELevelDifficulty;

namespace TorvaVia.Tests
{
    public class ProgressAndRewardRuleTests : GameTest
    {
        [Fact]
        public void LevelUnlock_DefaultKeysPerDifficulty_Stage0Level0OpenOtherStagesClosed()
        {
            StartGame();
            StageLevelsSystemManager theSLSM = Game_Common.StageLevelsSystemManager;

            // Easy keys carry no suffix while other difficulties append one, and a level key puts
            // the stage index first; for example, stage 2 on Hard gives
            // Stage_2UnLockLevelIndex_Hard.
            Assert.Equal("UnLockStageIndex", ServicePlayerData.GetUnLockStageStr(Difficulty.Easy));
            Assert.Equal("UnLockStageIndex_Normal", ServicePlayerData.GetUnLockStageStr(Difficulty.Normal));
            Assert.Equal("Stage_2UnLockLevelIndex_Hard", ServicePlayerData.GetUnLockLevelStr(2, Difficulty.Hard));
            Assert.Equal("Stage_1UnLockLevelIndex", ServicePlayerData.GetUnLockLevelStr(1, Difficulty.Easy));

            // A fresh start has stage 0 open with only its level 0. The level index is the highest
            // open level, and -1 for stage 1 means none of its levels are open, so both
            // IfLevelUnLock and IfStageUnLock answer no there.
            Assert.Equal(0, theSLSM.GetUnLockStageIndex(Difficulty.Easy));
            Assert.True(theSLSM.IfLevelUnLock(0, 0, Difficulty.Easy));
            Assert.False(theSLSM.IfLevelUnLock(0, 1, Difficulty.Easy));
            Assert.Equal(-1, theSLSM.GetUnLockLevelIndex(1, Difficulty.Easy));
            Assert.False(theSLSM.IfLevelUnLock(1, 0, Difficulty.Easy));
            Assert.False(theSLSM.IfStageUnLock(1, Difficulty.Easy));

            // With no key saved at all (not even the first run's), stage 0 still opens level 0.
            PlayerPrefs.DeleteAll();
            // With the keys gone, stage 0 falls back to level 0 and later stages fall back to -1,
            // on Hard just as on Easy.
            Assert.Equal(0, ServicePlayerData.GetUnLockLevelIndex(0, Difficulty.Hard));
            Assert.Equal(-1, ServicePlayerData.GetUnLockLevelIndex(1, Difficulty.Hard));
        }

        [Fact]
        public void LevelUnlock_LastLevelOpensNextStage_NeverLowered_DifficultiesSeparate()
        {
            StartGame();
            StageLevelsSystemManager theSLSM = Game_Common.StageLevelsSystemManager;

            // Unlocking the next level from level 8 of stage 0 raises the stage index to 1 with
            // only level 0 of stage 1 open, while the saved level index of stage 0 stays at 0.
            theSLSM.SelectedStageLevel(0, 8);
            theSLSM.UnLockNextLevel();
            Assert.Equal(1, theSLSM.GetUnLockStageIndex(Difficulty.Easy));
            Assert.True(theSLSM.IfStageUnLock(1, Difficulty.Easy));
            Assert.True(theSLSM.IfLevelUnLock(1, 0, Difficulty.Easy));
            Assert.False(theSLSM.IfLevelUnLock(1, 1, Difficulty.Easy));
            Assert.Equal(0, theSLSM.GetUnLockLevelIndex(0, Difficulty.Easy));

            // Replaying an earlier level keeps what is already open.
            ServicePlayerData.UnLockLevel(1, 5, Difficulty.Easy);
            // From level 2 of stage 1 the next level would be 3, which is below the saved 5, so 5
            // is kept; in the same way, unlocking level 3 of stage 0 leaves the stage index at 1.
            theSLSM.SelectedStageLevel(1, 2);
            theSLSM.UnLockNextLevel();
            Assert.Equal(5, theSLSM.GetUnLockLevelIndex(1, Difficulty.Easy));
            ServicePlayerData.UnLockLevel(0, 3, Difficulty.Easy);
            Assert.Equal(1, theSLSM.GetUnLockStageIndex(Difficulty.Easy));

            // Normal and Hard keep their own keys.
            Assert.Equal(0, theSLSM.GetUnLockStageIndex(Difficulty.Normal));
            Assert.Equal(-1, theSLSM.GetUnLockLevelIndex(1, Difficulty.Normal));
            // Unlocking level 7 of stage 1 on Hard raises Hard's stage index to 1, while Normal
            // stays at 0 and the Easy value for stage 1 stays at 5.
            ServicePlayerData.UnLockLevel(1, 7, Difficulty.Hard);
            Assert.Equal(1, theSLSM.GetUnLockStageIndex(Difficulty.Hard));
            Assert.Equal(0, theSLSM.GetUnLockStageIndex(Difficulty.Normal));
            Assert.Equal(5, theSLSM.GetUnLockLevelIndex(1, Difficulty.Easy));
            Assert.Equal(7, theSLSM.GetUnLockLevelIndex(1, Difficulty.Hard));
        }

        [Fact]
        public void Rewards_NestedListsExpanded_LookupsPastTheEndAndUnknownIdGiveNothing()
        {
            StartGame();
            RewardSystemManager theRSM = Game_Common.RewardSystemManager;

            // Reward 6: 20 gems (item 2), then reward 4 (300 coins) pushed twice; reward 3 holds reward 1 once.
            Assert.Equal(new[] { Pair(2, 20), Pair(1, 300), Pair(1, 300) }, theRSM.GetRewardList(6));
            Assert.Equal(new[] { Pair(2, 10), Pair(1, 100) }, theRSM.GetRewardList(3));
            Assert.Empty(theRSM.GetRewardList(99));

            // Sprite and count lookups take a 1-based position in the flattened list. In reward 6,
            // position 1 is the gem entry and position 3 is the second coin entry of 300; position
            // 4 is past the end and gives an empty name and 0, as does the unknown id 99.
            Assert.Equal("Sprite_Gem", theRSM.GetRewardSpriteName(6, 1));
            Assert.Equal("Sprite_Coin", theRSM.GetRewardSpriteName(6, 3));
            Assert.Equal(300, theRSM.GetRewardNum(6, 3));
            Assert.Equal("", theRSM.GetRewardSpriteName(6, 4));
            Assert.Equal(0, theRSM.GetRewardNum(6, 4));
            Assert.Equal("", theRSM.GetRewardSpriteName(99, 1));
            Assert.Equal(0, theRSM.GetRewardNum(99, 1));
        }

        /// <summary>
        /// Builds the (item id, count) pair form that GetRewardList returns, so the expected arrays
        /// compare with it element by element.
        /// </summary>
        private static KeyValuePair<int, int> Pair(int theItem, int theNum)
        {
            return new KeyValuePair<int, int>(theItem, theNum);
        }
    }
}
