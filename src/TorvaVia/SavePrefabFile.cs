/*
 * Holds one public integer, SaveValue, which starts at 1.
 */
using UnityEngine;

namespace TorvaVia
{
	public class SavePrefabFile : MonoBehaviour {
		public int SaveValue = 1;
	}
}
