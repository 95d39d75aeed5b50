/*
 * Answers stage and level unlock questions and moves progress forward, reading and writing through
 * ServicePlayerData. UnLockNextLevel and GetSelectedLevelData both start from the saved selection,
 * so SelectedStageLevel has to run before them for them to use the intended level.
 */
using UnityEngine;
using TorvaVia;

namespace TorvaVia
{
    public class StageLevelsSystemManager : MonoBehaviour
    {

        // Selected StageLevel
        public void SelectedStageLevel(int theStageIndex, int theLevelIndex)
        {
            ServicePlayerData.SaveLevelSelected(theStageIndex, theLevelIndex);
        }

        // Is Stage UnLock ?
        public bool IfStageUnLock(int theStageIndex, DataManager.ELevelDifficulty theELD)
        {
            int index = ServicePlayerData.GetUnLockStageIndex(theELD);

            // A stage is open when its index is at or below the highest unlocked one; with nothing
            // saved, only stage 0 passes.
            if (theStageIndex <= index)
            {
                return true;
            }

            return false;
        }

        // Is Level UnLock ?
        public bool IfLevelUnLock(int theStageIndex, int theLevelIndex, DataManager.ELevelDifficulty theELD)
        {
            int index = ServicePlayerData.GetUnLockLevelIndex(theStageIndex, theELD);

            // Same rule within a stage. Stages other than 0 default to -1, so none of their levels
            // pass until one is unlocked.
            if (theLevelIndex <= index)
            {
                return true;
            }

            return false;
        }

        // Get unLock Stage's Index
        public int GetUnLockStageIndex(DataManager.ELevelDifficulty theELD)
        {
            return ServicePlayerData.GetUnLockStageIndex(theELD);
        }

        // Get unLock Level's Index
        public int GetUnLockLevelIndex(int theStageIndex, DataManager.ELevelDifficulty theELD)
        {
            return ServicePlayerData.GetUnLockLevelIndex(theStageIndex, theELD);
        }

        // UnLock UnLock Next Level
        public void UnLockNextLevel()
        {
            int tStageIndex;
            int tLevelIndex;
            ServicePlayerData.LoadLevelSelected(out tStageIndex, out tLevelIndex);

            // Check the Data we had Had in the previous
            int NewLevelIndex;
            int NewStageIndex;

            // Is Last Level
            if (tLevelIndex + 1 > 8)
            {
                NewLevelIndex = 0;
                NewStageIndex = tStageIndex + 1;
            }
            else
            {
                NewLevelIndex = tLevelIndex + 1;
                NewStageIndex = tStageIndex;
            }

            // If we have unlock , do nothing ; else ,unlock it 
            if (!IfLevelUnLock(NewStageIndex, NewLevelIndex, DataManager.ELevelDifficulty.Easy))
            {
                // Progress is written only for Easy and only when the target is still locked, so
                // replaying an earlier level does not lower the saved index.
                ServicePlayerData.UnLockLevel(NewStageIndex, NewLevelIndex, DataManager.ELevelDifficulty.Easy);
            }
        }

        // Get Current Level
        public DataManager.LevelData GetSelectedLevelData()
        {
            int tStageIndex;
            int tLevelIndex;
            ServicePlayerData.LoadLevelSelected(out tStageIndex, out tLevelIndex);

            // The saved indexes go straight into StageDataArray and LevelDataArray.
            return Game_Common.DataManager.StageDataArray[tStageIndex].LevelDataArray[tLevelIndex];
        }

    }
}
