/*
 * The hero shop screen. Init builds one carousel model per item from the serialized ItemInfo list:
 * if online, after the IAP catalogue is fetched; if offline, at once. Scrolling hides the title
 * and the buy or play button until a new item is selected, and the selection fills in the price or
 * play label. Pressing the button either broadcasts the pick of a bought hero or starts a purchase
 * with the UI locked. A successful purchase records the hero in save data, logs analytics, updates
 * the counter and broadcasts events. _pickedHero, Stat and the two init flags are shared across
 * these paths.
 */
namespace Shop
{
    using System;
    using System.Collections.Generic;
    using global::Shop.IAP;
    using Localization;
    using UnityEngine;
    using UnityEngine.UI;

    [Serializable]
    public class Shop : MonoBehaviour
    {

        [SerializeField] ScrollGrid _scrollGrid;

        [SerializeField] private Text _title;
        [SerializeField] private Text _counter;

        [SerializeField] private Button _iapButton;
        [SerializeField] private Text _iapButtonText;

        [SerializeField] private GameObject _iapButtonLoading;
        [SerializeField] private Image _iapButtonErrorConnection;

        [SerializeField] private Button _backButton;
        [SerializeField] private GraphicRaycaster _raycaster;

        [SerializeField] private ParticleSystem _particles;

        [SerializeField] private List<ItemInfo> _itemsInfo;

        /// <summary>
        /// Set by ScrolledToItem; null until the grid first selects an item.
        /// </summary>
        private ScrollGridCell.Model _pickedHero;


        private SaveData _saveData;

        private bool _isInited;
        public bool IsInited
        {
            get { return _isInited; }
            set { _isInited = value; }
        }

        public bool IsIAPInited { get; private set; }

        public ShopStatInfo Stat { get; private set; }

        public ItemInfo GetItemInfo(int index)
        {
            return _itemsInfo[index];
        }

        public void Init(List<Item> items)
        {
            if (IsInited)
                return;

            _saveData = SimpleSingelton<SaveDataFile>.Instance.Data;

            _scrollGrid.ScrolledToItem += ScrolledToItem;
            _scrollGrid.StartScrolling += StartScrolling;

            IAPManager.OnPurchaseSuccesfull += PurchaseSuccess;
            IAPManager.OnPurchaseFailed += PurchaseError;

            bool isConnect = CheckInternet.IsConnectedToInternet;
            // When cells already exist from the offline path, only the grid's model list is
            // swapped, so later ScrolledToItem calls report the new models while the cells keep
            // the ones they were built with.
            IAPManager.OnItemsFetched += (_) =>
            {
                if (IsIAPInited)
                    return;
                int aviable;
                _scrollGrid.Model = GenerateModel(items, out aviable);
                if (!IsInited)
                    InitCells(items);
                IsIAPInited = true;
            };

            // Online, the cells are built when the fetch completes; offline, they are built now
            // with whatever IAP info the ItemInfo entries hold.
            if(isConnect)
                IAPManager.Fetch(_itemsInfo);
            else
                InitCells(items);
        }

        private List<ScrollGridCell.Model> GenerateModel(List<Item> items, out int availableHeroesCount)
        {
            var list = new List<ScrollGridCell.Model>();
            availableHeroesCount = 0;
            foreach (var item in items)
            {
                var itemInfo = GetInfoForItemWithID(item.ItemID);
                if (itemInfo != null)
                {
                    var isAvailable = _saveData.isHeroBoughtAt(item.ItemID);
                    list.Add(new ScrollGridCell.Model(itemInfo, item));
                    if (isAvailable)
                    {
                        ++availableHeroesCount;
                    }
                    // Applies the same shade rule as the cell: 0 when bought, 1 when not.
                    item.HeroViewShop.Shadow(isAvailable ? 0 : 1);
                }
            }
            return list;
        }

        private void InitCells(List<Item> items)
        {
            int aviable;
            var list = GenerateModel(items, out aviable);
            // Counts the bought heroes and the total number of items.
            Stat = new ShopStatInfo(aviable, items.Count);

            _scrollGrid.InitWithItems(list);
            UpdateCounter();
            IsInited = true;
        }

        private void UpdateCounter()
        {
            // Needs Stat, so it only works after InitCells has run.
            _counter.text = string.Format("{0} / {1}", _saveData.CountBoughtHeroes, Stat.TotalItems);
        }

        public void Open()
        {
            // Retries the catalogue fetch on each open until one succeeds.
            if (CheckInternet.IsConnectedToInternet && !IsIAPInited)
            {
                IAPManager.Fetch(_itemsInfo);
            }
            gameObject.SetActive(true);
        }

        public void OpenAndSelectElement(int index, bool isEnableBack)
        {
            // Restores normal time, which ScreensUI.ShowFirstScreen sets to zero.
            Time.timeScale = 1.0f;
            _iapButtonLoading.SetActive(false);
            _iapButtonErrorConnection.enabled = false;
            UpdateCounter();
            _backButton.gameObject.SetActive(isEnableBack);
            // Jumps without animation; an index that is already selected leaves the title and
            // button as they are.
            _scrollGrid.ShowCellAtIndex(index, false);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        void StartScrolling()
        {
            _title.gameObject.SetActive(false);
            _iapButton.gameObject.SetActive(false);
        }

        void ScrolledToItem(ScrollGridCell.Model item)
        {
            _pickedHero = item;
            _title.gameObject.SetActive(true);
            _iapButton.gameObject.SetActive(true);

            _title.text = item.Name.TranslateAndDecorate();

            // An unbought hero shows its price, or an empty label with the connection-error image
            // when there is no IAP info yet; a bought hero shows the translated play label.
            if (!_saveData.isHeroBoughtAt(item.ID))
            {
                var iapInfo = item.IAPInfo;
                if (iapInfo != null)
                {
                    _iapButtonText.text = iapInfo.FormattedPrice;
                    _iapButtonErrorConnection.enabled = false;
                }
                else
                {
                    _iapButtonText.text = string.Empty;
                    _iapButtonErrorConnection.enabled = true;
                }
            }
            else
            {
                _iapButtonErrorConnection.enabled = false;
                _iapButtonText.text = "shop_play".TranslateAndDecorate();
            }
        }

        ItemInfo GetInfoForItemWithID(int itemID)
        {
            var iteminfo = _itemsInfo.Find(i => i.ItemId == itemID);
            if (iteminfo == null)
            {
                // Throws, so every item passed to Init needs a matching ItemInfo.
                throw new Exception(string.Format("Can't find info for item with id {0}", itemID));
            }
            return iteminfo;
        }

        private void UpdateUIPurchaseEnded()
        {
            SetUIActive(true);
            _iapButtonText.enabled = true;
            _iapButtonLoading.SetActive(false);
        }

        void PurchaseSuccess(IAPInfo iap)
        {
            Messenger.Broadcast(ShopEvents.HeroBought, iap);
            // Looks up the bought model by the product identifier of the IAP.
            BuyHero(iap.ProductIdentifier);
            UpdateUIPurchaseEnded();
            UpdateCounter();
        }

        void PurchaseError(IAPInfo iap)
        {
            UpdateUIPurchaseEnded();
        }

        void SetUIActive(bool active)
        {
            _iapButton.interactable = active;
            _backButton.interactable = active;
            _raycaster.enabled = active;
        }

        public void PlayButtonPressed()
        {
            if (_saveData.isHeroBoughtAt(_pickedHero.ID))
            {
                Messenger.Broadcast(ShopEvents.ItemPickedAndPlay, _pickedHero.ID);
            }
            else if (_pickedHero.IAPInfo != null)
            {
                _iapButtonText.enabled = false;
                _iapButtonLoading.SetActive(true);
                SetUIActive(false);
                // Heroes without IAP info do nothing when pressed; otherwise the UI stays locked
                // until PurchaseSuccess or PurchaseError calls UpdateUIPurchaseEnded.
                IAPManager.Buy(_pickedHero.IAPInfo);
            }
        }

        ScrollGridCell.Model BuyHero(string iapID)
        {
            Debug.Log(string.Format("Shoping start BuyHero: {0}", iapID));
            var model = _scrollGrid.Model.Find(item =>
            {
                var iapInfo = item.IAPInfo;

                if (iapInfo != null)
                {
                    // Models without IAP info never match.
                    return iapInfo.ProductIdentifier == iapID;
                }
                return false;
            });

            if (model != null)
            {
                Debug.Log(string.Format("Shoping can in BuyHero: {0}", iapID));
                BuyHero(model);
            }
            else
            {
                Debug.LogWarning(string.Format("Shoping dont have model in BuyHero: {0}", iapID));
            }
            return model;
        }

        void BuyHero(ScrollGridCell.Model model)
        {
            // Returns early for a hero that is already bought, so a repeated success report is not
            // counted or logged twice.
            if (_saveData.isHeroBoughtAt(model.ID)) return;
            // Indexes _itemsInfo by the model ID, so IDs must equal list positions; the ID must
            // also contain the searched suffix, or Substring throws on the -1 index.
            var iapID = GetItemInfo(model.ID).IapID;
            iapID = iapID.Substring(0, iapID.IndexOf("_madaces"));

            GameAnalyticsSDK.GameAnalytics.NewBusinessEvent("USD", 99, "hero", iapID, "shop");
            var dict = new Dictionary<string, string>();
            dict.Add("id", model.ID.ToString());
            dict.Add("InAppID", iapID);
            Prime31.FlurryAnalytics.logEvent("HeroBought", dict);

            _saveData.HeroBuyAt(model.ID);
            SimpleSingelton<SaveDataFile>.Instance.Save();

            ++Stat.AvailableItems;
            model.HeroViewShop.Shadow(0);
            _particles.Play();

            _scrollGrid.CurrentCell.ChangeState(true, true);

            // Only switches the button to play when the purchased hero is the one on screen.
            if (_pickedHero == model)
            {
                _iapButtonText.text = "shop_play".TranslateAndDecorate();
            }

            // The count is taken again from save data before the HeroOpened event.
            Stat.AvailableItems = _saveData.CountBoughtHeroes;
            Messenger.Broadcast(ShopEvents.HeroOpened, model.ID, Stat);

            AudioManager.Instance.Sounds.ShopBuy.Play(false);
        }


        void BuyHero()
        {
            BuyHero(_pickedHero);
            ScrolledToItem(_pickedHero);
        }

        [Serializable]
        public class ItemInfo
        {
            [SerializeField] private int _itemId;
            [SerializeField] private string _name;
            [SerializeField] private string _iapID;

            public ItemInfo(int itemId, string name, string iapID)
            {
                _itemId = itemId;
                _name = name;
                _iapID = iapID;
            }

            public string Name { get { return _name; } }
            public int ItemId { get { return _itemId; } }
            public string IapID { get { return _iapID; } }
            public IAPInfo IAPInfo { get; set; }
        }

        public class Item
        {
            public Item(GameObject hero, int itemID)
            {
                Hero = hero;
                ItemID = itemID;
                // HeroViewShop is read from a component on the hero GameObject.
                HeroViewShop = hero.GetComponent<HeroViewShop>();
            }

            public GameObject Hero { get; private set; }
            public int ItemID { get; private set; }
            public HeroViewShop HeroViewShop { get; private set; }
        }
    }
}
