using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

namespace TorvaVia
{
    /// <summary>
    /// Gives the player game items, each as the store currency it stands for.
    /// </summary>
    public class PlayerDataManager : MonoBehaviour
    {
        #region Public
        /// <summary>
        /// Each pair is (game item id, count); an id unknown to GameItemDict gives nothing.
        /// </summary>
        public void ObtainGameItems(KeyValuePair<int, int>[] theGameItems)
        {
            foreach (KeyValuePair<int, int> theGameItem in theGameItems)
            {
                if (Game_Common.DataManager.GameItemDict.ContainsKey(theGameItem.Key))
                {
                    StoreInventory.GiveItem(Game_Common.DataManager.GameItemDict[theGameItem.Key].CurrencyItemId, theGameItem.Value);
                }
            }
        }
        #endregion
    }
}
