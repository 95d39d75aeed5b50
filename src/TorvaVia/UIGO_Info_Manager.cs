using System.Collections.Generic;
using UnityEngine;

namespace TorvaVia
{
    /// <summary>
    /// Info popup: a message with the sprite and count of each game item given. OK hides it.
    /// </summary>
    public class UIGO_Info_Manager : MonoBehaviour
    {
        public UILabel UILabel_Info;
        public UIGrid UIGrid_Item;
        public GameObject SVItem_GameItemPrefab;
        public UIButton UIBtn_OK;


        #region Unity
        // Use this for initialization
        void Start()
        {
            Init();
        }
        #endregion

        #region Public
        /// <summary>
        /// Each pair is a game item id and its count. A null or empty array shows the text alone.
        /// It can run before Start, right after the popup is made.
        /// </summary>
        public void SetPanel(string theStr, KeyValuePair<int, int>[] theArray)
        {
            UILabel_Info.text = theStr;

            // DestroyImmediate so the old items are gone before the new ones are added and
            // repositioned.
            for (int i = UIGrid_Item.transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(UIGrid_Item.transform.GetChild(i).gameObject);
            }

            if (null == theArray)
            {
                return;
            }

            for (int i = 0; i < theArray.Length; i++)
            {
                GameObject theItemGO = UI_Utility.AddUIGridItemByPrefab(UIGrid_Item, SVItem_GameItemPrefab);
                theItemGO.GetComponent<UISprite>().spriteName = Game_Common.DataManager.GameItemDict[theArray[i].Key].SpriteImageNameStr;
                theItemGO.transform.Find("Label_Num").GetComponent<UILabel>().text = theArray[i].Value.ToString();
            }
        }
        #endregion

        #region Private
        private void Init()
        {
            UIEventListener.Get(UIBtn_OK.gameObject).onClick = Btn_OK_OnClick;
        }
        #endregion

        #region Event
        private void Btn_OK_OnClick(GameObject theGO)
        {
            gameObject.SetActive(false);
        }
        #endregion
    }
}
