/*
 * Switches between the gameplay result panels. Awake stores the component in the static instance,
 * and each Open method first deactivates all five panels and then activates the requested one, so
 * only that one is left active among them.
 */
using UnityEngine;

namespace TorvaVia
{
	public class UIGO_Gameplay_Main : MonoBehaviour 
	{
		public static UIGO_Gameplay_Main instance;

		public UIGO_Gameplay_Play UIGO_Gameplay_Play;
		public UIGO_Gameplay_Success UIGO_Gameplay_Success;
		public UIGO_Gameplay_Draw UIGO_Gameplay_Draw;
		public UIGO_Gameplay_PlayerNoLife UIGO_Gameplay_PlayerNoLife;
		public UIGO_Gameplay_Fail UIGO_Gameplay_Fail;

		#region Unity
		void Awake()
		{
			instance = this;
		}
		#endregion
		
		#region Public
		private void CloseAllPanel()
		{
			UIGO_Gameplay_Play.gameObject.SetActive(false);
			UIGO_Gameplay_Success.gameObject.SetActive(false);
			UIGO_Gameplay_Draw.gameObject.SetActive(false);
			UIGO_Gameplay_PlayerNoLife.gameObject.SetActive(false);
			UIGO_Gameplay_Fail.gameObject.SetActive(false);
		}

		/// <summary>
		/// Accepts any GameObject; only the five known panels are closed before it is shown.
		/// </summary>
		public void OpenPanelGO(GameObject theGO)
		{
			CloseAllPanel();

			theGO.SetActive(true);
		}

		public void OpenSuccessPanel()
		{
			CloseAllPanel();
			UIGO_Gameplay_Success.gameObject.SetActive(true);
		}

		public void OpenDrawPanel()
		{
			CloseAllPanel();
			UIGO_Gameplay_Draw.gameObject.SetActive(true);
		}
		#endregion
		
		#region Private
		#endregion
		
		#region Event
		#endregion
	}
}
