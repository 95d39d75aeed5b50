// Stand-in for Soomla Store: currency balances kept in PlayerPrefs and the balance-changed event; nothing is for sale.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        internal static readonly Dictionary<string, VirtualCurrency> Currencies = new Dictionary<string, VirtualCurrency>();

        public static void Initialize(IStoreAssets storeAssets)
        {
            Currencies.Clear();
            foreach (VirtualCurrency currency in storeAssets.GetCurrencies())
            {
                Currencies[currency.ItemId] = currency;
            }
        }
    }

    public static class StoreEvents
    {
        /// <summary>
        /// (currency, new balance, amount added; negative when taken).
        /// </summary>
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
    }

    public static class StoreInventory
    {
        private static string BalanceKey(string itemId)
        {
            return "Soomla_Balance_" + itemId;
        }

        /// <summary>
        /// Any item ID works in this stub: an unknown one reads as 0 here and gets a currency made
        /// on the spot in ChangeBalance, where Soomla throws VirtualItemNotFoundException.
        /// </summary>
        public static int GetItemBalance(string itemId)
        {
            return PlayerPrefs.GetInt(BalanceKey(itemId));
        }

        public static void GiveItem(string itemId, int amount)
        {
            ChangeBalance(itemId, amount);
        }

        public static void TakeItem(string itemId, int amount)
        {
            ChangeBalance(itemId, -amount);
        }

        private static void ChangeBalance(string itemId, int amount)
        {
            int balance = GetItemBalance(itemId) + amount;
            PlayerPrefs.SetInt(BalanceKey(itemId), balance);

            VirtualCurrency currency;
            if (!SoomlaStore.Currencies.TryGetValue(itemId, out currency))
            {
                currency = new VirtualCurrency(itemId, string.Empty, itemId);
            }
            StoreEvents.OnCurrencyBalanceChanged(currency, balance, amount);
        }
    }
}
