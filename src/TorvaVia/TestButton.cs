/*
 * Runs one test UI action per click, chosen by the enum value set on the object: it opens the
 * team, stage-level or bag panel, or generates a random team unit and adds it to the bag.
 */
using UnityEngine;

namespace TorvaVia
{
	public class TestButton : MonoBehaviour {
		public enum ETestUIEvent
		{
			OpenPlayerTeam,
			OpenStageLeves,
			OpenBag,
			Add,
		}
		public ETestUIEvent			TestUIEventEnum;

		void OnClick()
		{
			switch(TestUIEventEnum)
			{
				case ETestUIEvent.Add:
				// The same roll picks both the character class and the weapon type, so they always
				// share an index from 0 to 3.
				int num = Random.Range(0, 4);
				int StageLevel 	= int.Parse(gameObject.GetComponent<UIGO_Param>().ParamArray[0]);
				int RoomLevel 	= int.Parse(gameObject.GetComponent<UIGO_Param>().ParamArray[1]);
				// Parameters are 1-based stage and room numbers, clamped to at least 1 and then
				// shifted down; for example "3" and "2" read StageDataArray[2].LevelDataArray[1].
				StageLevel = StageLevel >= 1 ? StageLevel : 1;
				RoomLevel = RoomLevel >= 1 ? RoomLevel : 1;
				GameObject AddTeamUnit = Game_Common.TeamSystemManager.GenerateTeamUnit((CharacterSystemManager.ECharacterClass)num, 1, Game_Common.DataManager.StageDataArray[StageLevel-1].LevelDataArray[RoomLevel-1].DrawBuffMaxCount, Game_Common.DataManager.StageDataArray[StageLevel-1].LevelDataArray[RoomLevel-1].DrawBuffMaxRatio, (DataManager.EWeaponType)num, Game_Common.DataManager.StageDataArray[StageLevel-1].LevelDataArray[RoomLevel-1].DrawPowerMax_1, Game_Common.DataManager.StageDataArray[StageLevel-1].LevelDataArray[RoomLevel-1].DrawPowerMin_1);

				Game_Common.DBSystemManager.AddTeamUnitToBag(AddTeamUnit);
				break;
				case ETestUIEvent.OpenPlayerTeam:
				UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_PlayerTeam_Manager.gameObject);
				break;
				case ETestUIEvent.OpenStageLeves:
				UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_Levels_Manager.gameObject);
				break;
				case ETestUIEvent.OpenBag:
				UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_TeamUnitBag_Manager.gameObject);
				break;
			}
		}
	}
}
