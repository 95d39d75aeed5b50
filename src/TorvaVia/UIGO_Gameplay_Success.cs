/*
 * Fills the level-cleared panel once, at start, with the selected level's reward: the award id
 * comes from the stage-level manager, and the sprite name and amount come from the reward manager.
 * The OK button hands off to the gameplay UI to open the draw panel.
 */
using UnityEngine;

namespace TorvaVia
{
    public class UIGO_Gameplay_Success : MonoBehaviour
    {
        public UIButton UIBtn_OK;
        public GameObject UIGO_Award;


        // Use this for initialization
        void Start()
        {
            Init();
        }


        #region Init
        private void Init()
        {
            InitPanel();

            UIEventListener.Get(UIBtn_OK.gameObject).onClick = Btn_OK_OnClick;
        }

        private void InitPanel()
        {
            int awardID = Game_Common.StageLevelsSystemManager.GetSelectedLevelData().AwardId;

            UIGO_Award.GetComponent<UISprite>().spriteName = Game_Common.RewardSystemManager.GetRewardSpriteName(awardID, 1);
            UIGO_Award.transform.Find("Label_Num").GetComponent<UILabel>().text = Game_Common.RewardSystemManager.GetRewardNum(awardID, 1).ToString();
        }

        #endregion

        #region Button Event
        private void Btn_OK_OnClick(GameObject theGO)
        {
            UIGO_Gameplay_Main.instance.OpenDrawPanel();
        }

        #endregion
    }
}
