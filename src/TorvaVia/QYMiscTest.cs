using UnityEngine;
using Soomla.Store;

namespace TorvaVia
{
	public class QYMiscTest : MonoBehaviour {
		
		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
		
			if(Input.GetKeyUp(KeyCode.Q))
			{
				// Each release of Q adds 1000 coins through the Soomla store inventory.
				StoreInventory.GiveItem(QYStoreAssets.COIN_CURRENCY.ItemId,  1000);
			}
		}
		
	}
}
