/*
 * Switches panels in the main scene; other panels reach it through the static instance set in
 * Awake. Opening a panel hides the six main panels, shows the requested one and records its
 * UIGO_Hierarchy as the current node. The two-argument overload also links that node to a parent,
 * which the back button returns to. The info popup is kept apart from the switched panels: it is
 * created from a prefab on first use and reused after that.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorvaVia
{
    public class UIGO_MainScene_Manager : MonoBehaviour
    {
        /// <summary>
        /// Holds the most recently awakened manager and is null until an Awake has run.
        /// </summary>
        public static UIGO_MainScene_Manager instance;

        public UIGO_Enter_Manager UIGO_Enter_Manager;
        public UIGO_Levels_Manager UIGO_Levels_Manager;
        public UIGO_PlayerTeam_Manager UIGO_PlayerTeam_Manager;
        public UIGO_TeamUnitBag_Manager UIGO_TeamUnitBag_Manager;
        public UIGO_TeamUnitPage_Manager UIGO_TeamUnitPage_Manager;
        public UIGO_TeamUnitChange_Manager UIGO_TeamUnitChange_Manager;
        public UIGO_Info_Manager UIGO_Info_Manager;
        public GameObject UIGO_Info_Prefab;

        public UIGO_Hierarchy CurrentHierarchyUI;


        private void Awake()
        {
            instance = this;
        }


        /// <summary>
        /// The info panel is not in this list, so an open popup stays visible when panels switch.
        /// </summary>
        private void CloseAllPanel()
        {
            UIGO_Enter_Manager.gameObject.SetActive(false);
            UIGO_Levels_Manager.gameObject.SetActive(false);
            UIGO_PlayerTeam_Manager.gameObject.SetActive(false);
            UIGO_TeamUnitBag_Manager.gameObject.SetActive(false);
            UIGO_TeamUnitPage_Manager.gameObject.SetActive(false);
            UIGO_TeamUnitChange_Manager.gameObject.SetActive(false);
        }

        public void OpenPanelGO(GameObject theGO)
        {
            CloseAllPanel();

            theGO.SetActive(true);
            SetCurrentHierarchyUI(theGO);
        }

        public void OpenPanelGO(GameObject theGO, GameObject theParentHierarchyGO)
        {
            CloseAllPanel();

            theGO.SetActive(true);
            SetCurrentHierarchyUI(theGO);
            SetUIParentHierarchUI(theGO, theParentHierarchyGO);
        }

        /// <summary>
        /// Wraps one item id and amount into a one-element array and shows it the same way as the
        /// array overload.
        /// </summary>
        public void OpenInfo(string theStr, int theGameItemId, int theNum)
        {
            KeyValuePair<int, int>[] theArray = new KeyValuePair<int, int>[1];
            theArray[0] = new KeyValuePair<int, int>(theGameItemId, theNum);

            if (null == UIGO_Info_Manager)
            {

                // The popup is created on first use under this object with unit local scale, and
                // the field keeps it so later calls reuse the same instance.
                GameObject obj = Instantiate(UIGO_Info_Prefab.gameObject) as GameObject;
                UIGO_Info_Manager = obj.GetComponent<UIGO_Info_Manager>();
                UIGO_Info_Manager.transform.parent = gameObject.transform;
                UIGO_Info_Manager.transform.localScale = new Vector3(1, 1, 1);				
            }

            UIGO_Info_Manager.gameObject.SetActive(true);
            UIGO_Info_Manager.SetPanel(theStr, theArray);
        }
        public void OpenInfo(string theStr, KeyValuePair<int, int>[] theArray)
        {

            if (null == UIGO_Info_Manager)
            {
                GameObject obj = Instantiate(UIGO_Info_Prefab.gameObject) as GameObject;
                UIGO_Info_Manager = obj.GetComponent<UIGO_Info_Manager>();
                UIGO_Info_Manager.transform.parent = gameObject.transform;
                UIGO_Info_Manager.transform.localScale = new Vector3(1, 1, 1);
            }

            UIGO_Info_Manager.gameObject.SetActive(true);
            UIGO_Info_Manager.SetPanel(theStr, theArray);
        }

        public void BackToHierarchyUI()
        {
            // Does nothing when the current panel has no hierarchy node or no parent. Otherwise it
            // reopens the parent with the one-argument overload, which leaves the parent's own
            // Parent link as it was set earlier.
            if (null != CurrentHierarchyUI && null != CurrentHierarchyUI.Parent)
            {
                OpenPanelGO(CurrentHierarchyUI.Parent.gameObject);

                return;
            }
        }

        public void SetCurrentHierarchyUI(GameObject theGO)
        {
            UIGO_Hierarchy hierarchyUI = theGO.GetComponent<UIGO_Hierarchy>();

            if (null != hierarchyUI)
            {
                CurrentHierarchyUI = hierarchyUI;
            }
            else
            {
                CurrentHierarchyUI = null;
            }
        }

        public void SetUIParentHierarchUI(GameObject theChild, GameObject theParent)
        {
            UIGO_Hierarchy hierarchyUIChild = theChild.GetComponent<UIGO_Hierarchy>();
            UIGO_Hierarchy hierarchyUIParent = theParent.GetComponent<UIGO_Hierarchy>();

            // Parent links are only ever written, never cleared. A child keeps its last parent
            // when the parent object has no UIGO_Hierarchy, or when the child is later opened with
            // the one-argument overload.
            if (null != hierarchyUIChild)
            {
                CurrentHierarchyUI = hierarchyUIChild;

                if (null != hierarchyUIParent)
                {
                    hierarchyUIChild.Parent = hierarchyUIParent;
                }
            }
            else
            {
                CurrentHierarchyUI = null;
            }
        }
    }
}
