/*
 * Describes the in-app catalog for the store library: one virtual currency, six goods bought once
 * for life, and four packs that each add a fixed amount of that currency, all sold through the
 * platform market. The library reads the catalog through the IStoreAssets methods when
 * MiceInvasionStore passes an instance to SoomlaStore.Initialize. The item ids given here must
 * match the id constants in MiceInvasionStore and the id switch in the StoreProduct constructor,
 * which turns them into local product kinds. SetCurrentShellAmount is a separate helper that
 * brings the stored currency balance down to a given value.
 */
using Soomla.Store;

namespace Assets.Scripts.Store
{
    public class MISoomlaStore : IStoreAssets
    {
        /// <summary>
        /// The item id is the third argument; every pack below names this same id as the balance it
        /// adds to.
        /// </summary>
        public static VirtualCurrency SHELL_CURRENCY = new VirtualCurrency(
                                                               "Shells",
                                                               "",
                                                               "currency_shell");

        /// <summary>
        /// Lifetime goods stay owned once bought, and MiceInvasionStore treats a balance of exactly
        /// 1 as bought. The market product id equals the item id, so purchase events can be matched
        /// back to StoreProduct entries by id.
        /// </summary>
        public static VirtualGood MiceItalianItem = new LifetimeVG(
                                                "Mice Italian",
                                                "",
                                                "miceitalian",
                                                 new PurchaseWithMarket("miceitalian", 0.99));

        public static VirtualGood MiceWalkdeckItem = new LifetimeVG(
                                                "MICE WALDECK",
                                                "",
                                                "micewalkdeck",
                                                new PurchaseWithMarket("micewalkdeck", 0.99));

        public static VirtualGood MiceWurzbourgItem = new LifetimeVG(
                                                "Mice WurzbourgItem",
                                                "",
                                                "micewurzbourg",
                                                new PurchaseWithMarket("micewurzbourg", 0.99));

        public static VirtualGood CatFrenchItem = new LifetimeVG(
                                                "Cat French",
                                                "",
                                                "catfrench",
                                                new PurchaseWithMarket("catfrench", 0.99));

        public static VirtualGood CatHanoverItem = new LifetimeVG(
                                                "Cat Hanover",
                                                "",
                                                "cathanover",
                                                new PurchaseWithMarket("cathanover", 0.99));

        /// <summary>
        /// Has no case in StoreBase.ProductBought; its effect is read through StoreProduct.Bought
        /// by MiceInvasionStore.HideAdvert.
        /// </summary>
        public static VirtualGood RemoveAdsITem = new LifetimeVG(
                                                "Remove Advertising",
                                                "",
                                                "removeadvertising",
                                                 new PurchaseWithMarket("removeadvertising", 0.99));

        /// <summary>
        /// Arguments are name, description, item id, the currency amount added per purchase, the
        /// currency id and the market purchase with its fallback price.
        /// StoreProduct.GetShellQuantitty repeats the amounts 100, 200, 500 and 1000 on the local
        /// side, so both places must change together.
        /// </summary>
        public static VirtualCurrencyPack Shell_100_pack = new VirtualCurrencyPack(
                                                                     "Shell 100",
                                                                     "",
                                                                     "shell100",
                                                                     100,
                                                                     "currency_shell",
                                                                     new PurchaseWithMarket("shell100", 0.99));

        public static VirtualCurrencyPack Shell_200_pack = new VirtualCurrencyPack(
                                                                     "Shell 200",
                                                                     "",
                                                                     "shell200",
                                                                     200,
                                                                     "currency_shell",
                                                                      new PurchaseWithMarket("shell200", 1.49));

        public static VirtualCurrencyPack Shell_500_pack = new VirtualCurrencyPack(
                                                                  "Shell 500",
                                                                  "",
                                                                  "shell500",
                                                                  500,
                                                                  "currency_shell",
                                                         new PurchaseWithMarket("shell500", 2.69));

        public static VirtualCurrencyPack Shell_1000_pack = new VirtualCurrencyPack(
                                                                     "Shell 1000",
                                                                     "",
                                                                     "shell1000",
                                                                     1000,
                                                                     "currency_shell",
                                                                     new PurchaseWithMarket("shell1000", 3.99));

        /// <summary>
        /// Catalog version handed to the store library; fixed at 0.
        /// </summary>
        public int GetVersion()
        {
            return 0;
        }

        public VirtualCurrency[] GetCurrencies()
        {
            return new VirtualCurrency[] { SHELL_CURRENCY };
        }

        /// <summary>
        /// The six goods declared above; MiceInvasionStore turns every good in the catalog into a
        /// Durable StoreProduct.
        /// </summary>
        public VirtualGood[] GetGoods()
        {
            return new VirtualGood[]
                                {
                                    MiceItalianItem,
                                    MiceWalkdeckItem,
                                    MiceWurzbourgItem,
                                    CatFrenchItem,
                                    CatHanoverItem,
                                    RemoveAdsITem
                                };
        }

        /// <summary>
        /// The four packs; MiceInvasionStore turns each into a Consumable StoreProduct that is
        /// never marked bought.
        /// </summary>
        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            return new VirtualCurrencyPack[]
                                {
                                    Shell_100_pack,
                                    Shell_200_pack,
                                    Shell_500_pack,
                                    Shell_1000_pack
                                };
        }

        /// <summary>
        /// No categories are defined.
        /// </summary>
        public VirtualCategory[] GetCategories()
        {
            return new VirtualCategory[] { };
        }

        /// <summary>
        /// Brings the stored shell balance down to currentAmmount by taking the difference.
        /// Example: a balance of 300 and currentAmmount 120 give toTake = 180, leaving 120. Any
        /// exception from the inventory calls is swallowed, so a failure is reported to no caller.
        /// </summary>
        public static void SetCurrentShellAmount(int currentAmmount)
        {
            try
            {
                // Read by the currency's item id, the same string used for SHELL_CURRENCY.
                int balance = StoreInventory.GetItemBalance("currency_shell");
                int toTake = balance - currentAmmount;
                StoreInventory.TakeItem("currency_shell", toTake);
            }
            catch
            {
            }
        }
    }
}
