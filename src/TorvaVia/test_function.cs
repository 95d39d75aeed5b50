using UnityEngine;

namespace TorvaVia
{
	public class test_function : MonoBehaviour {

	public WeaponLauncher Weapon;

		// Update is called once per frame
		void Update () {
			if(Input.GetKeyUp(KeyCode.U))
			{
				// Random.Range(0,2) gives 0 or 1, so only the first two weapon types are
				// generated.
				Game_Common.TeamSystemManager.testGenerate((DataManager.EWeaponType)Random.Range(0,2));
			}
		}
	}
}
