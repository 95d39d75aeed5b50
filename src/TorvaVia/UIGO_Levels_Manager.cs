/*
 * Builds the stage map page, where each child of the levels root is a level point and the page
 * shows one stage at a time, starting with the saved stage. Each point holds its stage and level
 * index as strings in UIGO_Param; they are written when the page is drawn and parsed back on
 * click, so a click acts on the stage currently shown. The left and right buttons step through the
 * stage table. A click on an unlocked point selects that level and loads the gameplay scene,
 * unless the unit bag is nearly full.
 */
using UnityEngine;

namespace TorvaVia
{
    public class UIGO_Levels_Manager : MonoBehaviour
    {
        public GameObject UIGO_NormalPanel;
        public GameObject UIGO_LevelsRoot;
        private GameObject[] UIGO_LevelPointArray;
        public GameObject UIGO_LevelSelectedSign;
        public UIButton UIBtn_Left;
        public UIButton UIBtn_Right;
        public UIButton UIBtn_GO;
        public UIButton UIBtn_ClearEffectOK;


        /// <summary>
        /// Stage index of the page on screen. It is set at the end of each redraw and is the
        /// starting point for left and right steps.
        /// </summary>
        private int CurrentUIStageIndex;


        // Use this for initialization
        void Start()
        {
            Init();
        }


        #region Init
        public void Init()
        {
            int theStageIndex;
            int theLevelIndex;

            ServicePlayerData.LoadLevelSelected(out theStageIndex, out theLevelIndex);

            // Points follow the children's order, so child i is level i of the shown stage, and
            // the number of children sets how many levels a page shows.
            UIGO_LevelPointArray = new GameObject[UIGO_LevelsRoot.transform.childCount];
            for (int i = 0; i < UIGO_LevelPointArray.Length; i++)
            {
                UIGO_LevelPointArray[i] = UIGO_LevelsRoot.transform.GetChild(i).gameObject;

                UIEventListener.Get(UIGO_LevelPointArray[i]).onClick = LevelBtnOnClick;
            }

            UIEventListener.Get(UIBtn_Left.gameObject).onClick = Btn_Left_OnClick;
            UIEventListener.Get(UIBtn_Right.gameObject).onClick = Btn_Right_OnClick;

            InitLevelPanel(theStageIndex);
        }

        /// <summary>
        /// Point i can be started when level i is unlocked. It shows as cleared when the level after
        /// it is unlocked, so unlocking index 2 marks point "1-2" cleared. For the last point of a
        /// page that is the next stage's first level, as UnLockNextLevel unlocks it.
        /// </summary>
        public void InitLevelPanel(int theStageIndex)
        {
            for (int i = 0; i < UIGO_LevelPointArray.Length; i++)
            {
                bool isLastPoint = i == UIGO_LevelPointArray.Length - 1;
                // Unlock state is always checked on the Easy difficulty.
                SetLevelPoint(UIGO_LevelPointArray[i],
                              Game_Common.StageLevelsSystemManager.IfLevelUnLock(theStageIndex, i, DataManager.ELevelDifficulty.Easy),
                              Game_Common.StageLevelsSystemManager.IfLevelUnLock(isLastPoint ? theStageIndex + 1 : theStageIndex, isLastPoint ? 0 : i + 1, DataManager.ELevelDifficulty.Easy),
                              theStageIndex, i);
            }

             CurrentUIStageIndex = theStageIndex;
        }

        public void UpdateLevelPanel( int theStageIndex)
        {
            InitLevelPanel(theStageIndex);
        }

        /// <summary>
        /// Moves the selection marker under the point for theLevelIndex, slightly above its centre.
        /// An index past the last point leaves the marker where it was.
        /// </summary>
        public void InitSelectedLevelPoint(int theLevelIndex)
        {
            if(theLevelIndex < UIGO_LevelPointArray.Length)
            {
                UIGO_LevelSelectedSign.transform.parent = UIGO_LevelPointArray[theLevelIndex].transform;
                UIGO_LevelSelectedSign.transform.localPosition = new Vector3(0,0.3f,0);
            }


        }
        #endregion

        private void SetLevelPoint(GameObject theGO, bool isCanStart, bool isClear, int theStageIndex, int theLevelIndex)
        {
            // The label is one-based: stage 0, level 1 shows "1-2".
            theGO.transform.Find("Label_LevelIndex").gameObject.GetComponent<UILabel>().text = (theStageIndex + 1) + "-" + (theLevelIndex + 1);
            theGO.GetComponent<UIGO_Param>().ParamArray = new string[2];
            theGO.GetComponent<UIGO_Param>().ParamArray[0] = theStageIndex.ToString();
            theGO.GetComponent<UIGO_Param>().ParamArray[1] = theLevelIndex.ToString();

            // Clear is tested first, so a cleared point shows both its index and the clear mark.
            // The lock sprite appears only when the level can neither be started nor shows as
            // cleared.
            if (isClear)
            {
                theGO.transform.Find("Label_LevelIndex").gameObject.SetActive(true);
                theGO.transform.Find("Label_Clear").gameObject.SetActive(true);
                theGO.transform.Find("Sprite_Lock").gameObject.SetActive(false);
            }
            else if (isCanStart)
            {
                theGO.transform.Find("Label_LevelIndex").gameObject.SetActive(true);
                theGO.transform.Find("Label_Clear").gameObject.SetActive(false);
                theGO.transform.Find("Sprite_Lock").gameObject.SetActive(false);
            }
            else
            {
                theGO.transform.Find("Label_LevelIndex").gameObject.SetActive(false);
                theGO.transform.Find("Label_Clear").gameObject.SetActive(false);
                theGO.transform.Find("Sprite_Lock").gameObject.SetActive(true);
            }



        }


        #region Button Event
        public void LevelBtnOnClick(GameObject theGO)
        {
            int theStageIndex = 0, theLevelIndex = 0;

            theStageIndex = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[0]);
            theLevelIndex = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[1]);

            // The unlock is checked again here, so clicking a locked point does nothing.
            if (Game_Common.StageLevelsSystemManager.IfLevelUnLock(theStageIndex, theLevelIndex, DataManager.ELevelDifficulty.Easy))
            {
                Game_Common.StageLevelsSystemManager.SelectedStageLevel(theStageIndex, theLevelIndex);
                
                GOToLevel();
            }
        }

        private void GOToLevel()
        {
            int teamUnitBagCapNum = 90;
            int havedValidUnitNum = Game_Common.DBSystemManager.GetVaildBagUnitCount();

            // With the fixed capacity of 90, the bag counts as full from 88 valid units: 88 units
            // shows the sell message, while 87 loads the level.
            if (teamUnitBagCapNum - 2 <= havedValidUnitNum)
            {
                UIGO_MainScene_Manager.instance.OpenInfo("You Should [ff0000]Sell[-] some character in your bag", null);
            }
            else
            {
                LevelStream.LoadLevel("LevelGameplay", false);
            }
        }
        
        public void Btn_Left_OnClick(GameObject theGO)
        {
            // Steps one stage back, clamped to the range 0 to the last stage index. From stage 0
            // the target -1 becomes 0, which equals the current stage, so nothing is redrawn.
            int theTargetStageIndex = CurrentUIStageIndex - 1;

            theTargetStageIndex = (theTargetStageIndex > 0 ? theTargetStageIndex : 0);

            theTargetStageIndex = (theTargetStageIndex < (Game_Common.DataManager.StageDataArray.Length - 1) ? theTargetStageIndex : (Game_Common.DataManager.StageDataArray.Length - 1));

            if (theTargetStageIndex != CurrentUIStageIndex)
            {
                UpdateLevelPanel(theTargetStageIndex);
            }
        }

        public void Btn_Right_OnClick(GameObject theGO)
        {
            // Steps one stage forward with the same clamp. With 5 stages, from stage 4 the target
            // 5 becomes 4, so the page stays.
            int theTargetStageIndex = CurrentUIStageIndex + 1;

            theTargetStageIndex = (theTargetStageIndex > 0 ? theTargetStageIndex : 0);

            theTargetStageIndex = (theTargetStageIndex < (Game_Common.DataManager.StageDataArray.Length - 1) ? theTargetStageIndex : (Game_Common.DataManager.StageDataArray.Length - 1));

            if (theTargetStageIndex != CurrentUIStageIndex)
            {
                UpdateLevelPanel(theTargetStageIndex);
            }
        }
        #endregion
    }
}
