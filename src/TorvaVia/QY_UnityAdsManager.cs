using UnityEngine.Advertisements;
using Soomla.Store;

namespace TorvaVia
{
    /// <summary>
    /// Rewarded video ads behind the free-money buttons.
    /// </summary>
    public static class QY_UnityAdsManager
    {
        private const string VedioZoneId = "rewardedVideoZone";
        private const int FreeGemCount = 10;

        public static bool isReady()
        {
            return Advertisement.IsReady();
        }

        public static void ShowVedioAds()
        {
            ShowOptions theOptions = new ShowOptions();
            theOptions.resultCallback = OnVedioAdsResult;

            Advertisement.Show(VedioZoneId, theOptions);
        }

        private static void OnVedioAdsResult(ShowResult theResult)
        {
            // Only a video watched to the end pays; a skipped or failed one gives nothing.
            if (ShowResult.Finished == theResult)
            {
                StoreInventory.GiveItem(QYStoreAssets.GEM_CURRENCY.ItemId, FreeGemCount);
            }
        }
    }
}
