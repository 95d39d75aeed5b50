/*
 * Adds one to the prefab's SaveValue on start and shows the value in an on-screen box.
 */
using UnityEngine;

namespace TorvaVia
{
	public class prefabSaveTest : MonoBehaviour {
		public GameObject Prefab;
		
		void Start () {
		
			Prefab.GetComponent<SavePrefabFile> ().SaveValue ++;
		}
		
		void OnGUI() 
		{
			GUI.Box (new Rect (10,10,100,90),Prefab.GetComponent<SavePrefabFile> ().SaveValue.ToString());
		}
		
	}
}
