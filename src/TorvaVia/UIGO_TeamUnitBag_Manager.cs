/*
 * Builds a grid of 30 bag slots for browsing owned team units. Each slot carries its 1-based slot
 * number as a string parameter, and only the first N slots are shown, where N comes from the DB
 * manager's valid-unit count. Start calls Init once to create the slots. Later activations go
 * through OnEnable to UpdatePanel, which refreshes the existing slots found by the same number. A
 * slot click opens the unit page for the stored unit, and the sell button sells it unless the unit
 * is in a team.
 */
using UnityEngine;

namespace TorvaVia
{ 
	public class UIGO_TeamUnitBag_Manager : MonoBehaviour 
	{
		/// <summary>
		/// Set only after the grid is built, so the first OnEnable, which runs before Start, does
		/// not update slots that do not exist yet.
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
			// All 30 slots are always created; the count only sets visibility, e.g. a count of 3
			// shows slots 1 to 3 and hides the rest.
			for(int i = 0; i < 30; i++)
			{
				GameObject tempGO = UI_Utility.AddUIGridItemByPrefab(UIGrid_Bag,SVItem_BagUnitPrefab);
				//Set Param
				tempGO.GetComponent<UIGO_Param>().ParamArray = new string[1];
				// This number is the bag index read back by SetItem and both click handlers;
				// UpdatePanel finds grid items by the same i + 1.
				tempGO.GetComponent<UIGO_Param>().ParamArray[0] = (i + 1).ToString();

				//Init content
				if(i < tempCount){SetItem(tempGO.transform,true);}
				else{SetItem(tempGO.transform,false);}

				UIEventListener.Get(tempGO).onClick = Btn_SVItem_BagUnit_OnClick;
				// The sell button is a child of the slot, so its handler reads the index from its
				// parent's parameter.
				UIEventListener.Get(tempGO.transform.Find("Btn_Sell").gameObject).onClick = Btn_SVItem_UnitSell_OnClick;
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
				// If no character record is found, the labels keep whatever they showed before,
				// but the slot is still made visible.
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
			// A unit ID of -1 means the slot holds no unit, so the click does nothing.
			if(teamUnitID != -1)
			{
				//Open TeamUnitPage Panel
				UIGO_TeamUnitPage_Manager.TeamUnitID = teamUnitID;
				// The selection is handed over through static fields on the page manager before
				// that panel is opened.
				UIGO_TeamUnitPage_Manager.bOpenChangeBtn = false;
				UIGO_MainScene_Manager.instance.OpenPanelGO(  UIGO_MainScene_Manager.instance.UIGO_TeamUnitPage_Manager.gameObject, this.gameObject);
			}
		}
		
		private void Btn_SVItem_UnitSell_OnClick(GameObject theGO)
		{
			//Get Param
			int bagIndex = int.Parse(theGO.transform.parent.GetComponent<UIGO_Param>().ParamArray[0]);
			long teamUnitID = Game_Common.DBSystemManager.LoadTeamUnitID(bagIndex);
			// The team check runs before the -1 check and returns early with a message instead of
			// selling.
			if(Game_Common.DBSystemManager.IsTeamUnitInTeam(teamUnitID))
			{
				//Open Info
				UIGO_MainScene_Manager.instance.OpenInfo("Can't sell teammate", null);
				return;
			}
				
			// After selling, UpdatePanel re-reads the count and reloads each visible slot's unit
			// by its index.
			if(teamUnitID != -1)
			{
				//Sell It
				Game_Common.TeamSystemManager.SellTeamUnit(teamUnitID);
				//hide it
				UpdatePanel();
			}
		}
	}
}
