/*
 * Empty component standing for the in-play panel that Main toggles.
 */
using UnityEngine;

namespace TorvaVia
{
	public class UIGO_Gameplay_Play : MonoBehaviour
	{
		#region Unity
		#endregion
		
		#region Public
		#endregion
		
		#region Private
		#endregion

		#region Event
		#endregion
	}
}
