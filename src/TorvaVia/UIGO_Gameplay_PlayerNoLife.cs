/*
 * Shows the out-of-lives panel during gameplay, with three choices: a paid revive, giving up, or
 * watching a video ad. The revive price comes from the data manager, indexed by how many revives
 * were already bought, and the gem balance is read again whenever the store reports a currency
 * change while the panel is active. A revive takes the gems and tells GameplayManager to revive
 * the player. Too few gems starts a scale tween on the free-money button instead, and giving up or
 * reviving plays that tween in reverse.
 */
using UnityEngine;
using Soomla.Store;

namespace TorvaVia
{
    public class UIGO_Gameplay_PlayerNoLife : MonoBehaviour
    {
        public UIButton UIBtn_FreeMoney;
        public UIButton UIBtn_Revive;
        public UIButton UIBtn_GiveUp;

        /// <summary>
        /// Counts the revives bought and picks the next price. It is set to zero only in Init,
        /// which runs once, so later showings of the panel keep the count.
        /// </summary>
        private int HaveRevivedTime;


        private void OnEnable()
        {
            // The handler is added on enable and removed on disable, so gem changes update the
            // label only while the panel is visible.
            StoreEvents.OnCurrencyBalanceChanged += OnGEMChanged;

            UpdateHaveMoney();
        }

        private void OnDisable()
        {
            StoreEvents.OnCurrencyBalanceChanged -= OnGEMChanged;
        }

        // Use this for initialization
        void Start()
        {
            Init();
        }


        private void Init()
        {
            HaveRevivedTime = 0;

            UIEventListener.Get(UIBtn_Revive.gameObject).onClick = ReviveBtnOnClick;
            UIEventListener.Get(UIBtn_GiveUp.gameObject).onClick = GiveUpBtnOnClick;
            UIEventListener.Get(UIBtn_FreeMoney.gameObject).onClick = FreeMoneyBtnOnClick;
        }


        public void UpdateHaveMoney()
        {
            UIBtn_Revive.gameObject.transform.Find("Label").GetComponent<UILabel>().text = string.Empty + Game_Common.DataManager.GetRevieCost(HaveRevivedTime);

            if (StoreInventory.GetItemBalance(QYStoreAssets.GEM_CURRENCY.ItemId) < Game_Common.DataManager.GetRevieCost(HaveRevivedTime))
            {
                UIBtn_Revive.gameObject.transform.Find("Label").GetComponent<UILabel>().color = Color.red;
            }
            else
            {
                UIBtn_Revive.gameObject.transform.Find("Label").GetComponent<UILabel>().color = Color.black;
            }
        }

        public void OnGEMChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
        {
            if (QYStoreAssets.GEM_CURRENCY.ItemId == virtualCurrency.ItemId)
            {
                UpdateHaveMoney();
            }
        }

        #region Btn event
        private void GiveUpBtnOnClick(GameObject theGO)
        {
            UIBtn_FreeMoney.GetComponent<TweenScale>().enabled = false;
            UIBtn_FreeMoney.GetComponent<TweenScale>().PlayReverse();

            gameObject.SetActive(false);

            if (null != GameplayManager.instance)
            {
                GameplayManager.instance.GameplayFail();
            }
        }

        private void ReviveBtnOnClick(GameObject theGO)
        {
            // The price is read for the current count and the counter is raised only after the
            // gems are taken, so the first revive pays the price for 0 and the next one the price
            // for 1.
            if (StoreInventory.GetItemBalance(QYStoreAssets.GEM_CURRENCY.ItemId) >= Game_Common.DataManager.GetRevieCost(HaveRevivedTime))
            {
                StoreInventory.TakeItem(QYStoreAssets.GEM_CURRENCY.ItemId, Game_Common.DataManager.GetRevieCost(HaveRevivedTime));
                HaveRevivedTime++;

                ContinueLevel();
            }
            else
            {
                UIBtn_FreeMoney.GetComponent<TweenScale>().enabled = true;
                UIBtn_FreeMoney.GetComponent<TweenScale>().PlayForward();
            }
        }

        private void FreeMoneyBtnOnClick(GameObject theGO)
        {
            if (QY_UnityAdsManager.isReady())
            {
                QY_UnityAdsManager.ShowVedioAds();
            }
        }
        #endregion

        private void ContinueLevel()
        {
            UIBtn_FreeMoney.GetComponent<TweenScale>().enabled = false;
            UIBtn_FreeMoney.GetComponent<TweenScale>().PlayReverse();

            GameplayManager.instance.PlayerRevive();
        }
    }
}
