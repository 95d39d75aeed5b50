/*
 * Makes a clicked 3D object in the main scene act as a menu button. Unity calls OnMouseDown when
 * its collider is clicked, and the object then plays its clip and runs the action chosen in
 * UIEventEnum through the scene's UI manager singleton.
 */
using UnityEngine;

namespace TorvaVia
{
    public class GO3D_MainScene : MonoBehaviour
    {
        public enum EUIEvent
        {
            OpenStageLevelPanel,
        }
        public GO3D_MainScene.EUIEvent UIEventEnum;

        public AudioClip audioClip; 

        private void OnMouseDown()
        {
            if (null == UIGO_MainScene_Manager.instance)
            {
                return;
            }

            // Clicks are ignored unless the entry panel is showing, so the scene object works only
            // from the front menu.
            if (!UIGO_MainScene_Manager.instance.UIGO_Enter_Manager.gameObject.activeSelf)
            {
                return;
            }

            NGUITools.PlaySound(audioClip);

            switch (UIEventEnum)
            {
                case EUIEvent.OpenStageLevelPanel:
                    {
                        UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_Levels_Manager.gameObject);
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
