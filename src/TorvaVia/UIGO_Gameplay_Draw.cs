/*
 * Runs the post-stage award draw. Each award button can be clicked once; it rolls one random index
 * that picks both the character class and the weapon type of a generated team unit, adds that unit
 * to the bag, and shows it with an effect and a detail panel. DrawedCount, checked against
 * GameplayManager.instance.DrawAwardCount, limits the draws. It also decides whether OK closes the
 * unit being shown or returns to MainScene. ShowTeamUnit and CloseShow both toggle the detail
 * panel that Init creates in Start.
 */
using UnityEngine;

namespace TorvaVia
{
	public class UIGO_Gameplay_Draw : MonoBehaviour
	{
		/// <summary>
		/// Written into an award button's first param slot, so the same button cannot draw a second
		/// time.
		/// </summary>
		const string Str_Drawed = "Drawed";

		public Camera UpUICamera;
		private GameObject ShowGO;

		public UILabel UILabel_DrawChance;
		public GameObject FXPrefab;

		public Transform DetailT;
		public GameObject TeamUnitDetailPrefab;

		public Transform TeamUnitT;
		private GameObject TeamUnitDetailPanelGO;
		
		public UIGrid UIGrid_Draw;
		public UIButton[] UIBtn_AwardArray;
		public UIButton UIBtn_OK;

		/// <summary>
		/// Number of draws taken on this panel; the remaining chances shown are DrawAwardCount
		/// minus this.
		/// </summary>
		private int DrawedCount;


		#region Unity
		// Use this for initialization
		void Start () 
		{
			Init();
		}
		#endregion

		#region Public
		#endregion
		
		#region Private
		private void Init()
		{
			InitPanel();

			for(int i = 0 ; i < UIBtn_AwardArray.Length ; i++)
			{
				UIEventListener.Get(UIBtn_AwardArray[i].gameObject).onClick = Btn_Award_OnClick;
			}

			UIEventListener.Get(UIBtn_OK.gameObject).onClick = Btn_OK_OnClick;

			DrawedCount = 0;
		}

		private void InitPanel()
		{
			UILabel_DrawChance.text = "Chance:" + GameplayManager.instance.DrawAwardCount;

			TeamUnitDetailPanelGO = Instantiate(TeamUnitDetailPrefab) as GameObject;
			TeamUnitDetailPanelGO.transform.parent = DetailT;
			TeamUnitDetailPanelGO.transform.localScale = new Vector3(1,1,1);
			// One above this panel's depth, so the detail panel draws over the draw grid.
			TeamUnitDetailPanelGO.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 1;
			TeamUnitDetailPanelGO.gameObject.SetActive(false);
		}

		private void UpdatePanel()
		{
			UILabel_DrawChance.text = "Chance:" + (GameplayManager.instance.DrawAwardCount - DrawedCount);

			// Once no chances remain, OK stays visible so the player can leave; e.g. with 2
			// chances, the second CloseShow hides OK and this line shows it again.
			if(GameplayManager.instance.DrawAwardCount <= DrawedCount)
			{
				UIBtn_OK.gameObject.SetActive(true);
			}
		}

		private void ShowTeamUnit()
		{
			GameObject theGO = Instantiate(FXPrefab) as GameObject;
			QY_Utility.SetLayerRecursively(theGO, "UpUI_Scene");
			theGO.transform.parent = UpUICamera.transform;
			theGO.transform.localPosition = new Vector3(0,0,3.25f);

			UIGrid_Draw.gameObject.SetActive(false);

			ShowGO.transform.parent = TeamUnitT;
			ShowGO.transform.localPosition = Vector3.zero;
			ShowGO.transform.localRotation = Quaternion.Euler(Vector3.zero);

			QY_Utility.SetLayerRecursively(ShowGO, "UpUI_Scene");

			UpUICamera.gameObject.SetActive(true);
			TeamUnitDetailPanelGO.gameObject.SetActive(true);
			UIBtn_OK.gameObject.SetActive(true);

			UI_Utility.TeamUnitDetail.SetDetail(TeamUnitDetailPanelGO, ShowGO);
		}

		private void CloseShow()
		{
			TeamUnitDetailPanelGO.gameObject.SetActive(false);
			UpUICamera.gameObject.SetActive(false);

			if(null != ShowGO)
			{
				Destroy(ShowGO);
			}

			UIGrid_Draw.gameObject.SetActive(true);
			UIBtn_OK.gameObject.SetActive(false);

			UpdatePanel();
		}
		#endregion
		
		#region Event

		private void Btn_Award_OnClick(GameObject theGO)
		{
			int theResult = 0;

			if(GameplayManager.instance.DrawAwardCount > DrawedCount && Str_Drawed != theGO.GetComponent<UIGO_Param>().ParamArray[0])
			{
				// Integer Random.Range excludes the max, so this gives 0 to 3, and the same number
				// is cast to both the class and the weapon type.
				theResult = Random.Range(0, 4);

				theGO.GetComponent<UIGO_Param>().ParamArray[0] = Str_Drawed;
				theGO.transform.Find("Sprite").gameObject.SetActive(false);
				ShowGO = Game_Common.TeamSystemManager.GenerateTeamUnit((CharacterSystemManager.ECharacterClass)theResult, 1, Game_Common.StageLevelsSystemManager.GetSelectedLevelData().DrawBuffMaxCount, Game_Common.StageLevelsSystemManager.GetSelectedLevelData().DrawBuffMaxRatio, (TorvaVia.DataManager.EWeaponType)theResult, Game_Common.StageLevelsSystemManager.GetSelectedLevelData().DrawPowerMax_1, Game_Common.StageLevelsSystemManager.GetSelectedLevelData().DrawPowerMin_1);

				Game_Common.DBSystemManager.AddTeamUnitToBag(ShowGO);

				DrawedCount++;

				ShowTeamUnit();
			}
		}

		private void Btn_OK_OnClick(GameObject theGO)
		{
			// OK closes the unit being shown while draws remain or while the grid is hidden.
			// MainScene loads only once every draw is used and the grid is back, so after the last
			// draw the player first closes that unit.
			if(GameplayManager.instance.DrawAwardCount > DrawedCount || !UIGrid_Draw.gameObject.activeSelf)
			{
				CloseShow();
			}else
			{
				LevelStream.LoadLevel("MainScene", false);
			}
		}

		#endregion
	}
}
