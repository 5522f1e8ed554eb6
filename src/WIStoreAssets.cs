/*
 * Keeps the store catalog for a Soomla store: it starts Soomla with only the coin currency, then
 * adds goods and coin packs once server data or saved data is available. Initialize builds the
 * fixed coin packs and special offer, hooks save and load through ACEStorage and Soomla's
 * initialization event, then initializes Soomla with this object as its asset source. When Soomla
 * reports ready and saved data exists, the server's store version is checked. A changed version
 * triggers a full download; otherwise the saved modes, colors and write-question price are turned
 * into Soomla items. Both paths end in setAndSaveVirtualAssets followed by OnStoreAssetsRefreshed,
 * and Refresh runs the same version check on demand.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;
using System.Linq;

public class WIStoreAssets :IStorable, IStoreAssets 
{
    /// <summary>
    /// Set by Soomla's initialization event; until then downloadAndSaveAllVirtualAssets reports
    /// failure without changing any state.
    /// </summary>
    private bool mIsSoomlaInitialized = false;
    /// <summary>
    /// True once a download succeeded or OnLoad restored it; it gates both OnSave and the rebuild
    /// from saved data.
    /// </summary>
    private bool mHasRetrievedData = false;
    /// <summary>
    /// Store version of the held data. -1 means none, so the first successful version check
    /// downloads unless the server also answers -1.
    /// </summary>
    private int mVersion = -1;

    /// <summary>
    /// The single currency all goods are priced in; it is added at startup and kept when goods are
    /// rebuilt.
    /// </summary>
    public VirtualCurrency Currency = new VirtualCurrency(
        "Coins", 
        "Is used to purchase items", 
        "se.ace.whatif.currency"
        );
    private List<VirtualCurrency> mVirtualCurrencies = new List<VirtualCurrency>();
    private List<VirtualGood> mVirtualGoods = new List<VirtualGood>();
    private List<VirtualCurrencyPack> mVirtualCurrencyPacks = new List<VirtualCurrencyPack>();
    private List<VirtualCategory> mVirtualCategories = new List<VirtualCategory>();
    private List<LifetimeVG> mNonConsumableItems = new List<LifetimeVG>();
    /// <summary>
    /// Every item added through the Add methods, in order; this is the list that gets saved, and
    /// its currency entries survive rebuilds.
    /// </summary>
    private List<VirtualItem> mTemporaryVirtualItems = new List<VirtualItem>();

    private List<BuyableCoinPack> mMarketCoinPacks = new List<BuyableCoinPack>();
    private List<BuyableMode> mBuyableModes = new List<BuyableMode>();
    private List<BuyableColor> mBuyableColors = new List<BuyableColor>();
    /// <summary>
    /// Price starts at 1 and is replaced by the server's CostWriteQuestion on each download.
    /// </summary>
    private BuyableWriteQuestion mBuyableWriteQuestion = new BuyableWriteQuestion(
        "se.ace.whatif.write_question",  
        1, 
        "!!some name", 
        "!! some title!!!", 
        "!!caption here!!!", 
        "!!some bigger description here!!!" 
        );
    private BuyableSpecialOffer mBuyableSpecialOffer = null;

    /// <summary>
    /// Both events start with an empty handler so they can be raised without a null check.
    /// </summary>
    public event System.Action<bool, BuyableItems> OnStoreAssetsRefreshed = delegate { };
    public event System.Action<List<BuyableCoinPack>> OnMarketItemsRefreshed = delegate { };

    public WIStoreAssets()
    {
    }

    /// <summary>
    /// Order matters: the special offer must exist before any rebuild reads its Title, and the
    /// Soomla listener is attached before SoomlaStore.Initialize so a ready event raised during it
    /// is not missed.
    /// </summary>
    public void Initialize()
    {
        initializeData();
        initializeListeners();
        initializeSoomlaWithOnlyCurrency(); 
    }

    /// <summary>
    /// The callback gets true when the store version is unchanged or a download succeeded, and
    /// false when the check or download fails; forceRefresh skips the version check.
    /// </summary>
    public void Refresh(bool forceRefresh, System.Action<bool> onRefreshFinish = null)
    {
        checkAndDownloadIfNew(forceRefresh, true, onRefreshFinish);
    }

    private void initializeData()
    {
        mMarketCoinPacks.Clear();
        // Amounts are coins per pack, 100 up to 9999; each pack's Id also serves as its market
        // product id when the Soomla pack is built.
        mMarketCoinPacks.Add(new BuyableCoinPack("se.ace.whatif.coin_pack_1", 100, "ffca08", "ic_storeitem_1", "coinpack1", ACELocalizedString.GetString("coinpack1.title"), ACELocalizedString.GetString("coinpack1.description"), "caption"));
        mMarketCoinPacks.Add(new BuyableCoinPack("se.ace.whatif.coin_pack_2", 300, "ff9408", "ic_storeitem_2", "coinpack2", ACELocalizedString.GetString("coinpack2.title"), ACELocalizedString.GetString("coinpack2.description"), "caption"));
        mMarketCoinPacks.Add(new BuyableCoinPack("se.ace.whatif.coin_pack_3", 1000, "ff661b", "ic_storeitem_3", "coinpack3", ACELocalizedString.GetString("coinpack3.title"), ACELocalizedString.GetString("coinpack3.description"), "caption"));
        mMarketCoinPacks.Add(new BuyableCoinPack("se.ace.whatif.coin_pack_4", 3210, "ff411b", "ic_storeitem_4", "coinpack4", ACELocalizedString.GetString("coinpack4.title"), ACELocalizedString.GetString("coinpack4.description"), "caption"));
        mMarketCoinPacks.Add(new BuyableCoinPack("se.ace.whatif.coin_pack_5", 9999, "fe2a21", "ic_storeitem_5", "coinpack5", ACELocalizedString.GetString("coinpack5.title"), ACELocalizedString.GetString("coinpack5.description"), "caption"));

        mBuyableSpecialOffer = new BuyableSpecialOffer_1("se.ace.whatif.special_offer_1", ACELocalizedString.GetString("specialoffer1.name"), ACELocalizedString.GetString("specialoffer1.title"), ACELocalizedString.GetString("specialoffer1.caption"), ACELocalizedString.GetString("specialoffer1.description"));
    }

    private void initializeListeners()
    {
        ACEStorage.RegisterSavingListener(OnSave, null);
        ACEStorage.RegisterLoadedListener(OnLoad, null);

        // Only after this event can downloaded data be turned into Soomla items.
        StoreEvents.OnSoomlaStoreInitialized += delegate
        {
            mIsSoomlaInitialized = true;
            loadAssetsFromDiscIfAvailable();
        };
    }

    private void loadAssetsFromDiscIfAvailable()
    {
        // Without saved or downloaded data there is nothing to rebuild, so items then appear only
        // after a download through Refresh.
        if (mHasRetrievedData)
        {
            checkAndDownloadIfNew(false, false, delegate(bool didDownloadNew)
            {
                // isRefresh is false here, so an unchanged version, a failed check or a failed
                // download all give false and the saved data is used; true means the download
                // already rebuilt the items and raised the event.
                if(!didDownloadNew)
                {
                    setAndSaveVirtualAssets();
                    OnStoreAssetsRefreshed(false, new BuyableItems(mMarketCoinPacks, mBuyableModes, mBuyableColors, mBuyableWriteQuestion, mBuyableSpecialOffer));
                }
            }
            );
        }
    }

    private void initializeSoomlaWithOnlyCurrency()
    {
        AddCurrency(Currency); // Needed to be able to purchase currency packs from the Market
        SoomlaStore.Initialize(this);
    }

    private void checkAndDownloadIfNew(bool forceDownload, bool isRefresh, System.Action<bool> onCheckFinish = null)
    {
        if (forceDownload)
        {
            downloadAndSaveAllVirtualAssets(onCheckFinish);
        }
        else
        {
            // Example: with mVersion 3, a successful answer of 4 downloads, an answer of 3 reports
            // isRefresh, and a failed answer other than 3 reports false.
            Server.getStoreVersion(delegate(bool success, int version) {
                if (success && version != mVersion)
                {
                    downloadAndSaveAllVirtualAssets(onCheckFinish);
                }
                else if (version == mVersion)
                {
                    if (onCheckFinish != null)
                    {
                        onCheckFinish(isRefresh); // Assets did not change
                    }
                }
                else if (!success)
                {
                    if (onCheckFinish != null)
                    {
                        onCheckFinish(false);
                    }
                }
            }
            );
        }
    }

    private void downloadAndSaveAllVirtualAssets(System.Action<bool> onDownloadFinish = null)
    {
        // Data is requested in the current language, so server texts follow it.
        Server.getAllData(ACELocalizationManager.Instance.CurrentLanguage.LanguageCode, delegate(bool success, ServerDataContainer data)
        {
            // On failure every field keeps its old value.
            if (!success || !mIsSoomlaInitialized)
            {
                if (onDownloadFinish != null)
                {
                    onDownloadFinish(false);
                }
            }
            else
            {
                // Set first so OnSave persists the new data from now on.
                mHasRetrievedData = true;

                // Do stuff with data, create lists with virtual items
                mBuyableModes = data.BuyableModes;
                mBuyableColors = data.BuyableColors;
                mVersion = data.StoreVersion;
                mBuyableWriteQuestion.Price = data.MiscSettings.CostWriteQuestion;

                // The misc settings are also handed to LocalDB for use outside the store.
                LocalDB.Instance.MiscSettings = data.MiscSettings;

                setAndSaveVirtualAssets();

                OnStoreAssetsRefreshed(false, new BuyableItems(mMarketCoinPacks, mBuyableModes, mBuyableColors, mBuyableWriteQuestion, mBuyableSpecialOffer));

                if (onDownloadFinish != null)
                {
                    onDownloadFinish(true);
                }
            }
        }
        );
    }

    /// <summary>
    /// Each call replaces the goods and packs of an earlier call; the currency added at startup stays.
    /// </summary>
    private void setAndSaveVirtualAssets()
    {
        mVirtualGoods.Clear();
        mVirtualCurrencyPacks.Clear();
        // Only currencies stay in the saved list, so it doesn't pile up copies of items from
        // earlier builds.
        mTemporaryVirtualItems.RemoveAll(item => !(item is VirtualCurrency));

        // Update Buyables within the mTemporaryVirtualItems list, but do not change the Currency
        AddGoods(new SingleUseVG(string.Empty, string.Empty, mBuyableWriteQuestion.Id, new PurchaseWithVirtualItem(Currency.ItemId, mBuyableWriteQuestion.Price)));

        // Special offer
        AddGoods(new SingleUseVG(
                mBuyableSpecialOffer.Title, 
                mBuyableSpecialOffer.Description, 
                mBuyableSpecialOffer.Id, 
                new PurchaseWithMarket(mBuyableSpecialOffer.Id, 0) 
                ));

        // Each pack grants Amount coins of Currency and is bought through the market with its own
        // Id as product id and 0 as price.
        foreach (var pack in mMarketCoinPacks)
        {
            AddCurrencyPack(new VirtualCurrencyPack(
                "[Name]", 
                "[Description]",
                pack.Id,
                pack.Amount,
                Currency.ItemId,
                new PurchaseWithMarket(pack.Id, 0)
                ));
        }

        // Colors and modes become lifetime goods bought with coins at their server price; they go
        // through AddGoods, so they land in the goods list, not the non-consumables.
        foreach (var color in mBuyableColors)
        {
            AddGoods(new LifetimeVG(
                color.Title,   
                color.Description,    
                color.Id,  
                new PurchaseWithVirtualItem(Currency.ItemId, color.Price)
                ));
        }
        foreach (var mode in mBuyableModes)
        {
            AddGoods(new LifetimeVG(
                mode.Title, 
                mode.Description, 
                mode.Id, 
                new PurchaseWithVirtualItem(Currency.ItemId, mode.Price)
                ));
        }        

        // Runs after all items are added, so every item of the rebuilt list, the currency
        // included, is saved.
        saveTemporaryVirtualAssets();
    }

    private void saveTemporaryVirtualAssets()
    {
        foreach (var item in mTemporaryVirtualItems)
        {
            item.Save(true);
        }    
    }

    /// <summary>
    /// Empties every list, the startup currency included; the buyable data and version are
    /// untouched, and categories fall back to the generated one.
    /// </summary>
    public void Clear()
    {
        mTemporaryVirtualItems.Clear();
        mVirtualCurrencies.Clear();
        mVirtualGoods.Clear();
        mVirtualCurrencyPacks.Clear();
        mVirtualCategories.Clear();
        mNonConsumableItems.Clear();
    }

    public void SetVersion(int version){
        mVersion = version;
    }

    public int GetVersion(){
        return mVersion;
    }
        
    /// <summary>
    /// The getters return new arrays, so callers can't change the lists through them.
    /// </summary>
    public VirtualCurrency[] GetCurrencies()
    {
        return mVirtualCurrencies.ToArray();
    }

    public VirtualGood[] GetGoods()
    {
        return mVirtualGoods.ToArray();
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return mVirtualCurrencyPacks.ToArray();        
    }

    /// <summary>
    /// With no added category, a fresh General category is built on each call from the ids of
    /// goods, then non-consumables; two colors, one mode, the write question and the special offer
    /// give five ids.
    /// </summary>
    public VirtualCategory[] GetCategories()
    {
        if (mVirtualCategories.Count == 0)
        {   
            List<string> Goods = new List<string>();
            Goods.AddRange(mVirtualGoods.Select(item => item.ItemId).ToList());
            Goods.AddRange(mNonConsumableItems.Select(item => item.ItemId).ToList());
            return 
                new VirtualCategory[]{
                        new VirtualCategory("General", Goods)
                };
        }
        return mVirtualCategories.ToArray();
    }

    public LifetimeVG[] GetNonConsumableItems()
    {
        return mNonConsumableItems.ToArray();
    }

    /// <summary>
    /// Each Add method puts the item in its typed list and in the saved list; there is no duplicate
    /// check, so adding an item twice lists it twice.
    /// </summary>
    public void AddCurrency(VirtualCurrency virtualCurrency)
    {
        mVirtualCurrencies.Add(virtualCurrency);
        mTemporaryVirtualItems.Add(virtualCurrency);
    }

    public void AddGoods(VirtualGood virtualGood)
    {
        mVirtualGoods.Add(virtualGood);
        mTemporaryVirtualItems.Add(virtualGood);
    }

    public void AddCurrencyPack(VirtualCurrencyPack virtualCurrencyPack)
    {
        mVirtualCurrencyPacks.Add(virtualCurrencyPack);
        mTemporaryVirtualItems.Add(virtualCurrencyPack);
    }

    public void AddNonConsumableItem(LifetimeVG nonConsumableItem)
    {
        mNonConsumableItems.Add(nonConsumableItem);
        mTemporaryVirtualItems.Add(nonConsumableItem);
    }


    /// <summary>
    /// Categories go only into their own list and are never saved with the items.
    /// </summary>
    public void AddCategory(VirtualCategory virtualCategory) {
        mVirtualCategories.Add(virtualCategory);
    }

    public void OnSave(string filename)
    {
        // Before any download or load nothing is written.
        if(!mHasRetrievedData){
            return;
        }

        ACEStorage.SetValue(mVersion, "mVersion", this);

        ACEStorage.SetValue(mBuyableModes, "mBuyableModes", this);
        ACEStorage.SetValue(mBuyableColors, "mBuyableColors", this);
        ACEStorage.SetValue(mBuyableWriteQuestion, "mBuyableWriteQuestion", this);
        // Always true here because of the guard above; loading it back is what enables the rebuild
        // from saved data at startup.
        ACEStorage.SetValue(mHasRetrievedData, "mHasRetrievedData", this);
    }

    public void OnLoad(string filename){
        // Keys must match those in OnSave. Loading doesn't rebuild Soomla items; that happens when
        // Soomla reports ready and loadAssetsFromDiscIfAvailable sees mHasRetrievedData already
        // restored.
        ACEStorage.GetAndSetValue("mVersion", this, ref mVersion);

        ACEStorage.GetAndSetValue("mBuyableModes", this, ref mBuyableModes);
        ACEStorage.GetAndSetValue("mBuyableColors", this, ref mBuyableColors);            
        ACEStorage.GetAndSetValue("mBuyableWriteQuestion", this, ref mBuyableWriteQuestion);
        ACEStorage.GetAndSetValue("mHasRetrievedData", this, ref mHasRetrievedData);
    }
}
