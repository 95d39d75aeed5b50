using UnityEngine;

namespace TorvaVia
{
	/// <summary>
	/// Unit page: the model and details of the unit in TeamUnitID, a change button and an upgrade
	/// button. The panel that opens it sets TeamUnitID and bOpenChangeBtn first.
	/// </summary>
	public class UIGO_TeamUnitPage_Manager : MonoBehaviour
	{
		public static long TeamUnitID;
		// Only the team panel turns the change button on.
		public static bool bOpenChangeBtn;

		private bool bInit;

		public Transform TeamUnitT;
		private GameObject TeamUnitGO;

		public Transform DetailT;
		public GameObject TeamUnitDetailPrefab;
		private GameObject TeamUnitDetailPanelGO;

		public UIButton UIBtn_Change;
		public UIButton UIBtn_Upgrade;
		public UILabel UILabel_UpgradeCost;


		#region Unity
		private void OnEnable()
		{
			// The first enable comes before Start has made the detail panel, so Init shows the
			// unit that time.
			if(bInit){ShowTeamUnit();}
		}

		// Use this for initialization
		void Start () 
		{
			Init();
		}
		#endregion

		#region Private
		private void Init()
		{
			InitPanel();

			UIEventListener.Get(UIBtn_Change.gameObject).onClick = Btn_Change_OnClick;
			UIEventListener.Get(UIBtn_Upgrade.gameObject).onClick = Btn_Upgrade_OnClick;

			bInit = true;

			ShowTeamUnit();
		}

		private void InitPanel()
		{
			// The detail panel goes one depth above this panel so it draws on top.
			TeamUnitDetailPanelGO = Instantiate(TeamUnitDetailPrefab) as GameObject;
			TeamUnitDetailPanelGO.transform.parent = DetailT;
			TeamUnitDetailPanelGO.transform.localScale = new Vector3(1,1,1);
			TeamUnitDetailPanelGO.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 1;
		}

		private void ShowTeamUnit()
		{
			if(null != TeamUnitGO)
			{
				Destroy(TeamUnitGO);
			}

			TeamUnitGO = Game_Common.TeamSystemManager.GenerateTeamUnitByDB(TeamUnitID);
			TeamUnitGO.transform.parent = TeamUnitT;
			TeamUnitGO.transform.localPosition = Vector3.zero;
			TeamUnitGO.transform.localRotation = Quaternion.Euler(Vector3.zero);

			QY_Utility.SetLayerRecursively(TeamUnitGO, "UpUI_Scene");

			UI_Utility.TeamUnitDetail.SetDetail(TeamUnitDetailPanelGO, TeamUnitGO);

			UIBtn_Change.gameObject.SetActive(bOpenChangeBtn);

			// The price of the next level, as UpgradeCharacter charges it; -1 at the level cap.
			int theCost = Game_Common.CharacterSystemManager.GetUpGradeCost(TeamUnitGO.GetComponent<CharacterPawn>().CharacterLevel + 1);
			if(-1 == theCost)
			{
				UILabel_UpgradeCost.text = "Max";
			}
			else
			{
				UILabel_UpgradeCost.text = theCost.ToString();
			}
		}
		#endregion

		#region Event
		private void Btn_Change_OnClick(GameObject theGO)
		{
			// The change panel fills the slot in UIGO_PlayerTeam_Manager.SelectedTeamNO.
			UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_TeamUnitChange_Manager.gameObject);
		}

		private void Btn_Upgrade_OnClick(GameObject theGO)
		{
			Game_Common.CharacterSystemManager.UpgradeCharacter(Game_Common.TeamSystemManager.GetCharacterUID(TeamUnitID));

			ShowTeamUnit();
		}
		#endregion
	}
}
