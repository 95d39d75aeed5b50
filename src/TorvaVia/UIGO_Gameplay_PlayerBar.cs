/*
 * Shows the player's coin and gem balances from the Soomla store inventory. It refreshes them on
 * enable, in Start, and whenever the store reports a currency balance change.
 */
using UnityEngine;
using Soomla.Store;

namespace TorvaVia
{
	public class UIGO_Gameplay_PlayerBar : MonoBehaviour 
	{
		public UILabel UILabel_Coin;
		public UILabel UILabel_Gem;

		#region Unity
		void OnEnable()
		{
			// Subscribed in OnEnable and removed in OnDisable, so a hidden bar receives no events.
			StoreEvents.OnCurrencyBalanceChanged += OnMoneyChanged;
			
			UpdateHaveMoney();
		}
		
		void OnDisable()
		{	
			StoreEvents.OnCurrencyBalanceChanged -= OnMoneyChanged;
		}
		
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
			UpdateHaveMoney();
		}
		#endregion
		
		#region Public
		public void UpdateHaveMoney()
		{
			UILabel_Coin.text = string.Empty + StoreInventory.GetItemBalance(QYStoreAssets.COIN_CURRENCY.ItemId);
			UILabel_Gem.text = string.Empty + StoreInventory.GetItemBalance(QYStoreAssets.GEM_CURRENCY.ItemId);
		}
		
		public void OnMoneyChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
		{
			// Other currencies are ignored; the handler rereads both balances rather than using
			// the balance that was passed in.
			if(QYStoreAssets.GEM_CURRENCY.ItemId == virtualCurrency.ItemId || QYStoreAssets.COIN_CURRENCY.ItemId == virtualCurrency.ItemId)
			{
				UpdateHaveMoney();
			}
		}
		#endregion
	}
}
