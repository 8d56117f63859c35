// Stand-in for the Soomla store (billing). There is no market here: every purchase answers unpaid
// (OnMarketPurchaseCancelled) and nothing is given, unless a test's own call to
// StoreInventory.PayNextPurchase makes the next one go through. Balances are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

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

    public class VirtualCategory
    {
    }

    public class MarketItem
    {
        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }

        public string ProductId { get; private set; }
        public double Price { get; private set; }

        /// <summary>The market's localized price; empty, as there is no market.</summary>
        public string MarketPriceAndCurrency { get { return string.Empty; } }
    }

    public abstract class PurchaseType
    {
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }

        public MarketItem MarketItem { get; private set; }
    }

    public abstract class VirtualItem
    {
        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public string ItemId { get; private set; }
        public string ID { get { return ItemId; } }

        public int GetBalance() { return StoreInventory.GetItemBalance(ItemId); }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId)
        {
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }

        public PurchaseType PurchaseType { get; private set; }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    /// <summary>Bought once, owned for good: its balance is 1.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }

        public int CurrencyAmount { get; private set; }
        public string CurrencyItemId { get; private set; }
    }

    public static class StoreInfo
    {
        public static List<VirtualCurrency> Currencies = new List<VirtualCurrency>();
        public static List<VirtualGood> Goods = new List<VirtualGood>();
        public static List<VirtualCurrencyPack> CurrencyPacks = new List<VirtualCurrencyPack>();
    }

    public static class StoreEvents
    {
        public static event Action OnSoomlaStoreInitialized;
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static event Action<List<MarketItem>> OnMarketItemsRefreshFinished;
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action<string> OnUnexpectedErrorInStore;

        internal static void Initialized() { OnSoomlaStoreInitialized?.Invoke(); }

        internal static void BalanceChanged(VirtualCurrency currency, int balance, int added)
        {
            OnCurrencyBalanceChanged?.Invoke(currency, balance, added);
        }

        internal static void Purchased(PurchasableVirtualItem item)
        {
            // The payload and the extra info are always empty here, unlike Soomla, whose purchase
            // event carries the developer payload and the market's purchase details.
            OnMarketPurchase?.Invoke(item, string.Empty, new Dictionary<string, string>());
        }

        internal static void Cancelled(PurchasableVirtualItem item) { OnMarketPurchaseCancelled?.Invoke(item); }

        internal static void Error(string message) { OnUnexpectedErrorInStore?.Invoke(message); }
    }

    public static class SoomlaStore
    {
        /// <summary>Fills StoreInfo from the game's assets and raises OnSoomlaStoreInitialized.</summary>
        public static void Initialize(IStoreAssets assets)
        {
            // Only currencies, goods and packs are read; GetVersion and GetCategories are never
            // called, whereas Soomla also stores the assets' version and categories.
            StoreInfo.Currencies = assets.GetCurrencies().ToList();
            StoreInfo.Goods = assets.GetGoods().ToList();
            StoreInfo.CurrencyPacks = assets.GetCurrencyPacks().ToList();
            StoreEvents.Initialized();
        }
    }

    public static class StoreInventory
    {
        private static readonly Dictionary<string, int> balances = new Dictionary<string, int>();
        private static bool payNext;

        /// <summary>For a test's own use only: the next purchase goes through as if paid.</summary>
        public static void PayNextPurchase()
        {
            payNext = true;
        }

        /// <summary>Forgets every balance (a fresh install).</summary>
        public static void Reset()
        {
            balances.Clear();
            payNext = false;
        }

        public static int GetItemBalance(string itemId)
        {
            return balances.TryGetValue(itemId, out int balance) ? balance : 0;
        }

        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem item = StoreInfo.Goods.Cast<PurchasableVirtualItem>().Concat(StoreInfo.CurrencyPacks)
                .FirstOrDefault(i => i.ItemId == itemId);
            if (item == null)
            {
                // An unknown item id raises OnUnexpectedErrorInStore in this stub, unlike Soomla,
                // whose BuyItem throws VirtualItemNotFoundException.
                StoreEvents.Error("unknown item " + itemId);
                return;
            }
            if (!payNext)
            {
                StoreEvents.Cancelled(item);
                return;
            }
            payNext = false;
            if (item is VirtualCurrencyPack pack)
            {
                GiveItem(pack.CurrencyItemId, pack.CurrencyAmount);
            }
            else
            {
                // A good's balance is set without any balance event, whereas Soomla raises
                // OnGoodBalanceChanged for goods.
                balances[itemId] = 1;
            }
            StoreEvents.Purchased(item);
        }

        /// <summary>
        /// Private here, whereas Soomla offers StoreInventory.GiveItem to callers.
        /// </summary>
        private static void GiveItem(string itemId, int amount)
        {
            balances[itemId] = GetItemBalance(itemId) + amount;
            VirtualCurrency currency = StoreInfo.Currencies.FirstOrDefault(c => c.ItemId == itemId);
            if (currency != null)
            {
                StoreEvents.BalanceChanged(currency, balances[itemId], amount);
            }
        }

        public static void TakeItem(string itemId, int amount)
        {
            GiveItem(itemId, -amount);
        }
    }
}
