/*
 * Runs the entry panel. The main camera's BlurEffect is turned off while the panel is active and
 * back on when it is hidden, so the scene is blurred behind every other panel. Its level button
 * opens the level panel.
 */
using UnityEngine;

namespace TorvaVia
{
    public class UIGO_Enter_Manager : MonoBehaviour
    {
        public UIButton UIBtn_Level;
        public Camera MainCam;


        private void OnEnable()
        {
            MainCam.GetComponent<BlurEffect>().enabled = false;
        }

        private void OnDisable()
        {
            MainCam.GetComponent<BlurEffect>().enabled = true;
        }

        // Use this for initialization
        void Start()
        {
            Init();
        }

        private void Init()
        {
            UIEventListener.Get(UIBtn_Level.gameObject).onClick = Btn_Level_OnClick;
        }

        private void Btn_Level_OnClick(GameObject theGO)
        {
            UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_Levels_Manager.gameObject);
        }
    }
}
