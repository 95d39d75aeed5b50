/*
 * Shown when the stage is lost; Start wires its single OK button to load MainScene through
 * LevelStream.
 */
using UnityEngine;

namespace TorvaVia
{
	public class UIGO_Gameplay_Fail : MonoBehaviour 
	{
		public UIButton UIBtn_OK;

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
			UIEventListener.Get(UIBtn_OK.gameObject).onClick = Btn_OK_OnClick;
		}
		#endregion
		
		#region Event
		private void Btn_OK_OnClick(GameObject theGO)
		{
			LevelStream.LoadLevel("MainScene", false);
		}
		#endregion
	}
}
