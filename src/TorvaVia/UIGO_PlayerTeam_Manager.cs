/*
 * Shows the player's three team slots, each with a 3D model of its unit placed at a matching
 * anchor transform and a small info badge. The team data is copied into each slot's UIGO_Param as
 * the one-based team number and the unit id, where -1 means an empty slot, and the models are
 * rebuilt from those strings on every refresh. Clicking a filled slot opens the unit page as a
 * child of this panel, while an empty slot opens the unit change panel. SelectedTeamNO is static,
 * so those panels can read which slot was clicked.
 */
using UnityEngine;

namespace TorvaVia
{
    public class UIGO_PlayerTeam_Manager : MonoBehaviour
    {
        private const int PlayerTeamCount = 3;

        public static int SelectedTeamNO { get; set; }

        /// <summary>
        /// Guards OnEnable: Unity calls OnEnable before Start, so the first enable must not redraw
        /// before Init has created the model array.
        /// </summary>
        private bool bInit = false;

        public GameObject[] UIGO_PlayerTeamArray;
        public Transform[] PlayerTeamTArray;
        private GameObject[] PlayerTeamUnitGOArray;
        


        void OnEnable()
        {
            if (bInit)
            {
                UpdatePanel();
            }

            // The anchors are switched with the panel, so the models under them show only while
            // the panel is active.
            SwitchAllT(true);
        }

        private void OnDisable()
        {
            SwitchAllT(false);
        }

        // Use this for initialization
        void Start()
        {
            Init();
        }

		#region Init
        public void Init()
        {
            // Team numbers are one-based, so slot index i holds team i + 1 throughout.
            SelectedTeamNO = 1;

            PlayerTeamUnitGOArray = new GameObject[PlayerTeamCount];

            InitPanel();

            for (int i = 0; i < PlayerTeamCount; i++)
            {
                UIEventListener.Get(UIGO_PlayerTeamArray[i].gameObject).onClick = Btn_Tap_OnClick;
            }


            bInit = true;
        }


        public void InitPanel()
        {
            for (int i = 0; i < PlayerTeamCount; i++)
            {
                long recentID = Game_Common.TeamSystemManager.GetPlayerTeamUnitID(i + 1);

                UIGO_PlayerTeamArray[i].GetComponent<UIGO_Param>().ParamArray = new string[2];
                UIGO_PlayerTeamArray[i].GetComponent<UIGO_Param>().ParamArray[0] = (i + 1).ToString();
                UIGO_PlayerTeamArray[i].GetComponent<UIGO_Param>().ParamArray[1] = recentID.ToString();
            }

            SetPanel();
        }
        #endregion


        /// <summary>
        /// 根据数据，加载外形，和设置外形的位置
        /// </summary>
        private void SetPanel()
        {
            for (int i = 0; i < PlayerTeamCount; i++)
            {
                SetTeamUnit(i + 1);
            }
        }

        private void SetTeamUnit(int theTeamNO)
		{
			// 根据ID，加载外形，设置外形
            long theID = long.Parse(UIGO_PlayerTeamArray[theTeamNO - 1].GetComponent<UIGO_Param>().ParamArray[1]);

            if (theID != -1)
            {
                // The new model is created before the old one is destroyed, and every refresh
                // rebuilds the model even when the id has not changed.
                GameObject tempGO = PlayerTeamUnitGOArray[theTeamNO - 1];


                PlayerTeamUnitGOArray[theTeamNO - 1] = Game_Common.TeamSystemManager.GenerateTeamUnitByDB(theID);

                if (null != tempGO)
                {
                    Destroy(tempGO);
                }

                // The model is parented to the slot's anchor with zero local offset and rotation,
                // then moved, with all its children, to the layer named "UpUI_Scene".
                PlayerTeamUnitGOArray[theTeamNO - 1].transform.parent = PlayerTeamTArray[theTeamNO - 1];
                PlayerTeamUnitGOArray[theTeamNO - 1].transform.localPosition = Vector3.zero;
                PlayerTeamUnitGOArray[theTeamNO - 1].transform.localRotation = Quaternion.Euler(Vector3.zero);

                SetTeamUnitInfo(theTeamNO, PlayerTeamUnitGOArray[theTeamNO - 1].GetComponent<CharacterPawn>());
                QY_Utility.SetLayerRecursively(PlayerTeamUnitGOArray[theTeamNO - 1], "UpUI_Scene");
            }
            else
            {
				// 因为没有ID，所以销毁上次生成的外形
                GameObject tempGO = PlayerTeamUnitGOArray[theTeamNO - 1];

                if (null != tempGO)
                {
                    Destroy(tempGO);
                }
            }
        }

        private void SetTeamUnitInfo(int theTeamNO, CharacterPawn theCP)
        {
            Transform UIInfo = UIGO_PlayerTeamArray[theTeamNO - 1].transform.Find("Sprite_UnitInfo");
            UIInfo.GetComponent<UISprite>().spriteName = UI_Utility.TeamUnitDetail.GetClassSpriteName(theCP.CharacterClassEnum);
            UIInfo.Find("Label_Class").GetComponent<UILabel>().text = theCP.CharacterClassEnum.ToString();
            // A level 5 unit reads "Lv.5".
            UIInfo.Find("Label_Lv").GetComponent<UILabel>().text = "Lv." + theCP.CharacterLevel.ToString();
        }

        private void SwitchAllT(bool theB)
        {
            // Anchors left empty in the inspector are skipped.
            for (int i = 0; i < PlayerTeamTArray.Length; i++)
            {
                if (null != PlayerTeamTArray[i])
                {
                    PlayerTeamTArray[i].gameObject.SetActive(theB);
                }
            }
        }

        public void UpdatePanel()
        {
            InitPanel();
        }


       
        #region Button Event
        private void Btn_Tap_OnClick(GameObject theGO)
        {
            long theID = long.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[1]);
            SelectedTeamNO = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[0]);

            if (theID != -1)
            {
                // The unit id and the flag that shows the change button are passed through static
                // fields on the page manager before it opens. Passing this object as the parent
                // lets Back return here.
                UIGO_TeamUnitPage_Manager.TeamUnitID = theID;
                UIGO_TeamUnitPage_Manager.bOpenChangeBtn = true;
                UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_TeamUnitPage_Manager.gameObject, this.gameObject);
            }
            else
            {
                UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_TeamUnitChange_Manager.gameObject);
            }
        }
        #endregion
    }
}
