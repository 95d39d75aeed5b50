/*
 * Shows the same 30-slot grid of owned units, used to pick a replacement for a team position.
 * Start builds the slots once through Init, and OnEnable refreshes them on later activations. Each
 * slot stores its 1-based bag index as a string parameter, and only the first N slots, N being the
 * DB manager's valid count, are visible. Clicking a slot opens the unit page for it. The change
 * button writes that unit into the team slot held in UIGO_PlayerTeam_Manager.SelectedTeamNO and
 * returns to the team panel.
 */
using UnityEngine;

namespace TorvaVia
{
	public class UIGO_TeamUnitChange_Manager : MonoBehaviour 
	{
		/// <summary>
		/// Guards OnEnable so the first activation, before Start has created the slots, does not
		/// look them up.
		/// </summary>
		private bool bInit;
		public GameObject SVItem_BagUnitPrefab;
		public UIGrid UIGrid_Bag;
		private int SelectedBagIndex;

		private void OnEnable()
		{
			if(bInit){UpdatePanel();}
		}
		
		// Use this for initialization
		void Start () 
		{
			Init();
		}

		public void Init()
		{
			InitPanel();
			bInit = true;
		}

		

		public void InitPanel()
		{
			
			int tempCount = GetVaildBagUnitCount();
			// Slots beyond the valid count are still created but hidden, e.g. a count of 5 leaves
			// slots 6 to 30 inactive.
			for(int i = 0; i < 30; i++)
			{
				GameObject tempGO = UI_Utility.AddUIGridItemByPrefab(UIGrid_Bag,SVItem_BagUnitPrefab);
				//Set Param
				tempGO.GetComponent<UIGO_Param>().ParamArray = new string[1];
				// Both handlers and UpdatePanel rely on this string holding i + 1; GetUIGridItemGO
				// is called with the same number.
				tempGO.GetComponent<UIGO_Param>().ParamArray[0] = (i + 1).ToString();

				//Init content
				if(i < tempCount){SetItem(tempGO.transform,true);}
				else{SetItem(tempGO.transform,false);}

				UIEventListener.Get(tempGO).onClick = Btn_SVItem_BagUnit_OnClick;
				// The change button sits under the slot, so its handler takes the index from its
				// parent.
				UIEventListener.Get(tempGO.transform.Find("Btn_Change").gameObject).onClick = Btn_SVItem_UnitChange_OnClick;
			}
		}
		public void UpdatePanel()
		{
			int tempCount = GetVaildBagUnitCount();
			for(int i = 0; i < 30; i++)
			{
				//Init content
				if(i < tempCount){SetItem( UI_Utility.GetUIGridItemGO(UIGrid_Bag,i + 1).transform,true);}
				else{SetItem( UI_Utility.GetUIGridItemGO(UIGrid_Bag,i + 1).transform,false);}
			}
		}
		private void SetItem(Transform theT,bool isShow)
		{
			if(isShow)
			{

				//Get Param
				int bagIndex = int.Parse(theT.GetComponent<UIGO_Param>().ParamArray[0]);
				long teamUnitID = Game_Common.DBSystemManager.LoadTeamUnitID(bagIndex);
				Table_Character tempTC = Game_Common.DBSystemManager.GetTable_Character(teamUnitID);
				// A missing character record leaves earlier label text in place while the slot is
				// still shown.
				if(tempTC != null)
				{
					//.................Info..................
					//TopBar
					Transform T_TopBar = theT.Find("Sprite_UnitInfo");
					//Icon
					T_TopBar.GetComponent<UISprite>().spriteName = UI_Utility.TeamUnitDetail.GetClassSpriteName(tempTC.Class);
					//ClassName
					T_TopBar.Find("Label_Class").GetComponent<UILabel>().text = tempTC.Class;
					//Lv
					T_TopBar.Find("Label_Lv").GetComponent<UILabel>().text = "Lv." + tempTC.Lv.ToString();
				}
			}
			// Hidden slots skip the unit lookups above.
			theT.gameObject.SetActive(isShow);
		}
		
		private int GetVaildBagUnitCount()
		{
			return Game_Common.DBSystemManager.GetVaildBagUnitCount();
		}
		
		private void Btn_SVItem_BagUnit_OnClick(GameObject theGO)
		{
			//Get Param
			SelectedBagIndex = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[0]);
			long teamUnitID = Game_Common.DBSystemManager.LoadTeamUnitID(SelectedBagIndex);
			// -1 marks an empty slot, so nothing opens.
			if(teamUnitID != -1)
			{
				//Open TeamUnitPage Panel
				UIGO_TeamUnitPage_Manager.TeamUnitID = teamUnitID;
				UIGO_TeamUnitPage_Manager.bOpenChangeBtn = false;
				UIGO_MainScene_Manager.instance.OpenPanelGO(  UIGO_MainScene_Manager.instance.UIGO_TeamUnitPage_Manager.gameObject, this.gameObject);
			}
		}
		
		private void Btn_SVItem_UnitChange_OnClick(GameObject theGO)
		{
			//Get Param	
			SelectedBagIndex = int.Parse(theGO.transform.parent.GetComponent<UIGO_Param>().ParamArray[0]);
			long teamUnitID = Game_Common.DBSystemManager.LoadTeamUnitID(SelectedBagIndex);
			// Only a real unit is assigned; the target team position must already be chosen on the
			// team panel, since it is read from its static field.
			if(teamUnitID != -1)
			{
				//1.Team set new char
				Game_Common.TeamSystemManager.SetPlayerTeamUnitID(UIGO_PlayerTeam_Manager.SelectedTeamNO,teamUnitID);
				//2.Back to PlayerTeam Panel
				UIGO_MainScene_Manager.instance.OpenPanelGO(  UIGO_MainScene_Manager.instance.UIGO_PlayerTeam_Manager.gameObject);
			}
		}

	}
}
