/*
 * Keeps the player's stage and level progress, the current selection and a first-run flag in
 * PlayerPrefs, and builds the key strings for them. Unlock progress is stored per difficulty: one
 * highest-stage key, plus one highest-level key for each stage. Every member is static, so callers
 * such as the stage-level manager use it without an instance.
 */
using UnityEngine;
using TorvaVia;

namespace TorvaVia
{
    public class ServicePlayerData : MonoBehaviour
    {
        #region Is First Run?

        // Is First Run?
        public static string SaveStr_Prefix_FirstRun = "FirstRun";

        #endregion

        #region UnLock Stage & Level

        // UnLock Stage
        private static string SaveStr_Prefix_UnLockStageIndex = "UnLockStageIndex";

        // UnLock Level
        private static string SaveStr_Prefix_UnLockLevelIndex = "UnLockLevelIndex";

        #endregion

        #region Selected Stage & Level

        // Selected Stage
        public static string SaveStr_Prefix_SelectedStageIndex = "SelectedStageIndex";

        // Selected Level
        public static string SaveStr_Prefix_SelectedLevelIndex = "SelectedLevelIndex";

        #endregion

        #region Stage & Level

        // Str To Get Unlock Stage for PlayerPREFS
        public static string GetUnLockStageStr(DataManager.ELevelDifficulty theELD)
        {
            // Normal and Hard get a suffix; any other difficulty, Easy included, uses the bare
            // prefix as its key.
            switch (theELD)
            {
                case DataManager.ELevelDifficulty.Normal:
                    return SaveStr_Prefix_UnLockStageIndex + "_Normal";

                case DataManager.ELevelDifficulty.Hard:
                    return SaveStr_Prefix_UnLockStageIndex + "_Hard";

                default:
                    return SaveStr_Prefix_UnLockStageIndex;
            }
        }

        // Str To Get Unlock Level for PlayerPREFS
        public static string GetUnLockLevelStr(int theStageIndex, DataManager.ELevelDifficulty theELD)
        {
            // Keys join the stage number, prefix and difficulty suffix with no separators: stage 2
            // on Hard gives Stage_2UnLockLevelIndex_Hard, and on Easy Stage_2UnLockLevelIndex.
            switch (theELD)
            {
                case DataManager.ELevelDifficulty.Normal:
                    return "Stage_" + theStageIndex.ToString() + SaveStr_Prefix_UnLockLevelIndex + "_Normal";

                case DataManager.ELevelDifficulty.Hard:
                    return "Stage_" + theStageIndex.ToString() + SaveStr_Prefix_UnLockLevelIndex + "_Hard";

                default:
                    return "Stage_" + theStageIndex.ToString() + SaveStr_Prefix_UnLockLevelIndex;
            }
        }

        // Get UnLock Stage.Index
        public static int GetUnLockStageIndex(DataManager.ELevelDifficulty theELD)
        {
            // Defaults to 0 when the key is missing, so stage 0 counts as unlocked from the start.
            return PlayerPrefs.GetInt(GetUnLockStageStr(theELD), 0);
        }

        // Get UnLock Level.Index
        public static int GetUnLockLevelIndex(int theStageIndex, DataManager.ELevelDifficulty theELD)
        {
            int LevelIndex = -1;

            // Default for a missing key: stage 0 starts with level 0 open, and any other stage
            // with -1, meaning no level in it is open until one is written.
            if (theStageIndex == 0)
            {
                LevelIndex = 0;
            }
            else
            {
                LevelIndex = -1;
            }

            return PlayerPrefs.GetInt(GetUnLockLevelStr(theStageIndex, theELD), LevelIndex);
        }

        // UnLock Stage & Level //为了跳级 1-1  2-2什么的
        public static void UnLockLevel(int theStageIndex, int theLevelIndex, DataManager.ELevelDifficulty theELD)
        {
            // The stage key is only ever raised, while the level key for that stage is overwritten
            // with whatever index is passed, lower or not.
            if (theStageIndex > GetUnLockStageIndex(theELD))
            {
                PlayerPrefs.SetInt(GetUnLockStageStr(theELD), theStageIndex);
            }

            PlayerPrefs.SetInt(GetUnLockLevelStr(theStageIndex, theELD), theLevelIndex);
        }

        // Clear Stage & Level's Data
        public static void ClearStageLevelsData()
        {
            // Clear Stage's Data
            PlayerPrefs.SetInt(GetUnLockStageStr(DataManager.ELevelDifficulty.Easy), 0);
            PlayerPrefs.SetInt(GetUnLockStageStr(DataManager.ELevelDifficulty.Normal), 0);
            PlayerPrefs.SetInt(GetUnLockStageStr(DataManager.ELevelDifficulty.Hard), 0);

            // Clear Level's Data
            UnLockLevel(0, 0, DataManager.ELevelDifficulty.Easy);
            // The stage keys were set to 0 above, so these calls leave them at 0 and only set
            // stage 0's level key to 0. Level keys saved for other stages are kept.
            UnLockLevel(0, 0, DataManager.ELevelDifficulty.Normal);
            UnLockLevel(0, 0, DataManager.ELevelDifficulty.Hard);
        }

        // Save  Selected Stage&Level
        public static void SaveLevelSelected(int theStageIndex, int theLevelIndex)
        {
            PlayerPrefs.SetInt(SaveStr_Prefix_SelectedStageIndex, theStageIndex);
            PlayerPrefs.SetInt(SaveStr_Prefix_SelectedLevelIndex, theLevelIndex);
        }

        // Load Selectd Stage&Level
        public static void LoadLevelSelected(out int theStageIndex, out int theLevelIndex)
        {
            // Both default to 0, so with nothing saved the selection is stage 0, level 0.
            theStageIndex = PlayerPrefs.GetInt(SaveStr_Prefix_SelectedStageIndex, 0);
            theLevelIndex = PlayerPrefs.GetInt(SaveStr_Prefix_SelectedLevelIndex, 0);
        }

        #endregion


        #region Equip

        // Clear Equip Data
        public static void ClearPlayerEquipData()
        {
            // Selected Stage & Level Data
            SaveLevelSelected(0, 0);
        }

        #endregion

        #region Is First Run?

        // Get If Game First Run
        public static bool IsFirstRun()
        {
            // A missing key reads as 1, so the first launch reports true until SetFirstRun(false)
            // writes 0.
            if (PlayerPrefs.GetInt(SaveStr_Prefix_FirstRun, 1) == 1)
            {
                return true;
            }

            return false;
        }

        // Set If Game First Run
        public static void SetFirstRun(bool theF)
        {
            if (theF)
            {
                PlayerPrefs.SetInt(SaveStr_Prefix_FirstRun, 1);
            }
            else
            {
                PlayerPrefs.SetInt(SaveStr_Prefix_FirstRun, 0);
            }
        }

        #endregion
    }

}
