/*
 * Runs the bar shown over the main scene's panels. The coin and gem labels mirror the store
 * balances and refresh whenever the store reports a change in either currency while the bar is
 * enabled. Its buttons go back up the panel hierarchy, open the team or bag panel, or play a video
 * ad when one is ready.
 */
using UnityEngine;
using Soomla.Store;

namespace TorvaVia
{
    public class UIGO_PlayerBar_Manager : MonoBehaviour
    {
        public UIButton UIBtn_Back;
        public UILabel UILabel_Coin;
        public UILabel UILabel_Gem;

        public UIButton UIBtn_PlayerTeam;
        public UIButton UIBtn_UnitBag;
        public UIButton UIBtn_FreeMoney;


        private void OnEnable()
        {
            // Subscribing on enable and unsubscribing on disable keeps the handler from running
            // for a hidden bar. The labels are read at once because any changes made while the bar
            // was disabled were not received.
            StoreEvents.OnCurrencyBalanceChanged += OnMoneyChanged;

            SetMoney();
        }

        private void OnDisable()
        {
            StoreEvents.OnCurrencyBalanceChanged -= OnMoneyChanged;
        }

        // Use this for initialization
        void Start()
        {
            Init();
        }


        #region Init
        private void Init()
        {
            SetMoney();

            UIEventListener.Get(UIBtn_Back.gameObject).onClick = Btn_Back_OnClick;
            UIEventListener.Get(UIBtn_PlayerTeam.gameObject).onClick = Btn_PlayerTeam_OnClick;
            UIEventListener.Get(UIBtn_UnitBag.gameObject).onClick = Btn_UnitBag_OnClick;
            UIEventListener.Get(UIBtn_FreeMoney.gameObject).onClick = Btn_FreeMoney_OnClick;
        }

        private void SetMoney()
        {
            UILabel_Coin.text = StoreInventory.GetItemBalance(QYStoreAssets.COIN_CURRENCY.ItemId).ToString();
            UILabel_Gem.text = StoreInventory.GetItemBalance(QYStoreAssets.GEM_CURRENCY.ItemId).ToString();
        }


        #endregion

        public void Refresh()
        {
            SetMoney();
        }


        public void OnMoneyChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
        {
            if (QYStoreAssets.GEM_CURRENCY.ItemId == virtualCurrency.ItemId || QYStoreAssets.COIN_CURRENCY.ItemId == virtualCurrency.ItemId)
            {
                Refresh();
            }

        }



        #region Button Event
        private void Btn_Back_OnClick(GameObject theGO)
        {
            UIGO_MainScene_Manager.instance.BackToHierarchyUI();
        }

        private void Btn_PlayerTeam_OnClick(GameObject theGO)
        {
            // The team and bag panels open without a parent link, so Back from them goes to
            // whatever parent their hierarchy node last had, if any.
            UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_PlayerTeam_Manager.gameObject);
        }

        private void Btn_UnitBag_OnClick(GameObject theGO)
        {
            UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_TeamUnitBag_Manager.gameObject);
        }

        private void Btn_FreeMoney_OnClick(GameObject theGO)
        {
            if (QY_UnityAdsManager.isReady())
            {
                QY_UnityAdsManager.ShowVedioAds();
            }
            else
            {
                // When no ad is ready, the info popup says so and lists no items.
                UIGO_MainScene_Manager.instance.OpenInfo("Ads haven't ready yet,please try it later again.", null);
            }
        }
        #endregion
    }
}
