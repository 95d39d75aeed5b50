// Stand-in for Soomla Store: the store-assets interface and the item types it lists.
namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public class VirtualCurrency
    {
        public string Name;
        public string ItemId;

        /// <summary>
        /// Soomla keeps the description on the item; this stub drops it.
        /// </summary>
        public VirtualCurrency(string name, string description, string itemId)
        {
            Name = name;
            ItemId = itemId;
        }
    }

    public class VirtualGood
    {
    }

    public class VirtualCurrencyPack
    {
    }

    public class VirtualCategory
    {
    }
}
