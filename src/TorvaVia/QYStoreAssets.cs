using UnityEngine;
using Soomla.Store; 


namespace TorvaVia
{
    /// <summary>
    /// The game's economy, defining the virtual goods that can be bought,
    /// how they can be bought, types of currencies, etc.
    /// </summary>
    public class QYStoreAssets : IStoreAssets {
        /** Virtual Currencies **/
        public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency(
            "Coin",                                 // name
            "Coin currency",                        // description
            "coin_currency_ID"                       // item id
        );

        /** Virtual Currencies **/
        public static VirtualCurrency GEM_CURRENCY = new VirtualCurrency(
            "Gem",                                 // name
            "Gem currency",                        // description
            "Gem_currency_ID"                       // item id
        );

        /// <summary>
        /// Soomla compares this version to decide whether to reload stored asset metadata; raise it
        /// when the assets change.
        /// </summary>
        public int GetVersion() {
            return 0;
        }

        /// <summary>
        /// The currency item ids are the keys for balances; renaming one orphans existing stored
        /// balances.
        /// </summary>
        public VirtualCurrency[] GetCurrencies() {
            return new VirtualCurrency[]{COIN_CURRENCY, GEM_CURRENCY};
        }

        /// <summary>
        /// No goods, packs or categories are sold yet; empty arrays keep the store initialisable.
        /// </summary>
        public VirtualGood[] GetGoods() {
            return new VirtualGood[0];
        }

        public VirtualCurrencyPack[] GetCurrencyPacks() {
            return new VirtualCurrencyPack[0];
        }

        public VirtualCategory[] GetCategories() {
            return new VirtualCategory[0];
        }
    }
}
