/*
 * Keeps one process-wide list of StoreProduct entries that mirrors the store library's catalog,
 * and answers ownership questions about it. The first read of Instance creates the object,
 * subscribes to the library's initialization, balance-change and market-refresh events,
 * initializes the library with the MISoomlaStore catalog and builds the list. Each of those events
 * rebuilds the list from scratch out of StoreInfo, so after a rebuild ownership comes from the
 * stored balances. StoreBase and StoreController read the list through GetProducts, and
 * PointsScript calls HideAdvert.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

namespace Assets.Scripts.Store
{
    public class MiceInvasionStore
    {
        // Declare ids.
        public const string SHELL_CURRENCY_ID = "currency_shell";

        /// <summary>
        /// Item ids; they must equal the ids in MISoomlaStore and the cases in the StoreProduct
        /// constructor.
        /// </summary>
        public const string REMOVE_ADVERTISING = "removeadvertising";
        public const string MICE_ITALIAN = "miceitalian";
        public const string MICE_WALDECK = "micewalkdeck";
        public const string MICE_WURZBOURG = "micewurzbourg";
        public const string CAT_HANOVER = "cathanover";
        public const string CAT_FRENCH = "catfrench";

        public const string SHELL = "shell100";
        public const string SHELL_200 = "shell200";
        public const string SHELL_500 = "shell500";
        public const string SHELL_1000 = "shell1000";           // (1000)

        /// <summary>
        /// Replaced rather than cleared on every rebuild, so a reference taken earlier keeps the
        /// old entries.
        /// </summary>
        private List<StoreProduct> products = new List<StoreProduct>();

        #region Singleton

        /// <summary>
        /// An object built directly here skips LoadProducts and starts with an empty list; Instance
        /// is the path that loads it.
        /// </summary>
        public MiceInvasionStore() { }
        private static MiceInvasionStore instance = null;
        public static MiceInvasionStore Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MiceInvasionStore();
                    // Runs on first access only; later reads return the same object without
                    // reloading.
                    instance.LoadProducts();
                }

                return instance;
            }
        }

        #endregion Singleton

        #region LoadProducts()

        private void LoadProducts()
        {
            try
            {
                // Handlers are attached before Initialize so that events raised by initialization
                // reach them; each of the three handlers only rebuilds the list.
                StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
                StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
                StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;

                SoomlaStore.Initialize(new MISoomlaStore());
                // Builds the list at once from whatever the catalog holds after Initialize; any
                // exception in this block is only logged.
                InicializeProducts();
            }
            catch (Exception ex)
            {
                Debug.Log("Problem load store products " + ex.Message);
            }
        }

        #endregion LoadProducts()

        public List<StoreProduct> GetProducts
        {
            get { return products; }
        }

        public bool HideAdvert()
        {
            bool hideAdvert = false;
            // Scans the whole list, so the last RemoveAdvertising entry decides; false when there
            // is none, for example before the list is built.
            foreach (StoreProduct sp in products)
            {
                if (sp.LocalID == ProductSpriteEnum.RemoveAdvertising)
                {
                    hideAdvert = sp.Bought;
                }
            }
            return hideAdvert;
        }

        /// <summary>
        /// Same check and result as HideAdvert.
        /// </summary>
        public bool HideAdvertWin()
        {
            bool hideAdvert = false;
            foreach (StoreProduct sp in products)
            {
                if (sp.LocalID == ProductSpriteEnum.RemoveAdvertising)
                {
                    hideAdvert = sp.Bought;
                }
            }
            return hideAdvert;
        }

        public bool IsThisProductBought(ProductShowcaseEnum showCase)
        {
            foreach (StoreProduct sp in products)
            {
                // && binds tighter than ||, so each line pairs one product kind with one showcase
                // value. Only the 100-shell pack and the three mouse uniforms are mapped; any
                // other showcase returns false.
                if (sp.LocalID == ProductSpriteEnum.Shell && showCase == ProductShowcaseEnum.Shell ||
                    sp.LocalID == ProductSpriteEnum.MiceItalian && showCase == ProductShowcaseEnum.Italian ||
                    sp.LocalID == ProductSpriteEnum.MiceWalkdeck && showCase == ProductShowcaseEnum.Walkdeck ||
                    sp.LocalID == ProductSpriteEnum.MiceWurzbourg && showCase == ProductShowcaseEnum.Wurzbourg)
                {
                    return sp.Bought;
                }
            }
            return false;
        }

        public StoreProduct GetProductByLocalId(ProductShowcaseEnum showcase)
        {
            // Returns the first entry matching the showcase under the same four pairings as
            // IsThisProductBought, or null.
            if (products != null)
            {
                foreach (StoreProduct sp in products)
                {
                    if (sp.LocalID == ProductSpriteEnum.Shell && showcase == ProductShowcaseEnum.Shell ||
                        sp.LocalID == ProductSpriteEnum.MiceItalian && showcase == ProductShowcaseEnum.Italian ||
                        sp.LocalID == ProductSpriteEnum.MiceWalkdeck && showcase == ProductShowcaseEnum.Walkdeck ||
                        sp.LocalID == ProductSpriteEnum.MiceWurzbourg && showcase == ProductShowcaseEnum.Wurzbourg )
                    {
                        return sp;
                    }
                }
            }
            return null;
        }

        public void onSoomlaStoreInitialized()
        {
            // Now we can set up our interface.
            InicializeProducts();
        }

        public void onMarketItemsRefreshFinished(List<MarketItem> items)
        {
            // Now we can set up our interface.
            InicializeProducts();
        }

        public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
        {
            // Now we can set up our interface.
            InicializeProducts();
        }

        private void InicializeProducts()
        {
            try
            {
                // The new list is assigned before it is filled, so an exception midway leaves a
                // partly filled list in place with nothing reported.
                this.products = new List<StoreProduct>();
                foreach (var good in StoreInfo.Goods)
                {
                    // The cast holds for every item MISoomlaStore defines, since each is sold
                    // through the market. The market's localized price string is used when
                    // present; otherwise the catalog price is formatted with two decimals, e.g.
                    // 0.99 gives "0.99" and 1.5 gives "1.50".
                    string price = ((PurchaseWithMarket)good.PurchaseType).MarketItem.MarketPriceAndCurrency;
                    if (string.IsNullOrEmpty(price))
                    {
                        price = ((PurchaseWithMarket)good.PurchaseType).MarketItem.Price.ToString("0.00");
                    }
                    // Goods are lifetime items, so a balance of exactly 1 means owned.
                    StoreProduct sp = new StoreProduct(price, good.ItemId, good.Name, ProductTypeEnum.Durable, good.GetBalance() == 1);

                    products.Add(sp);
                }

                foreach (var pack in StoreInfo.CurrencyPacks)
                {
                    string price = ((PurchaseWithMarket)pack.PurchaseType).MarketItem.MarketPriceAndCurrency;
                    if (string.IsNullOrEmpty(price))
                    {
                        price = ((PurchaseWithMarket)pack.PurchaseType).MarketItem.Price.ToString("0.00");
                    }
                    // Packs are consumed on purchase, so they are never shown as owned.
                    StoreProduct sp = new StoreProduct(price, pack.ItemId, pack.Name, ProductTypeEnum.Consumable, false);

                    products.Add(sp);
                }
            }
            catch (Exception)
            {
            }           
        }

    }
}
