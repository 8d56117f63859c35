/*
 * Shared purchase plumbing for store screens. AddOnClickListener makes a button start a purchase
 * of its product, and the result comes back through the static store events that
 * InicializeStoreEvents subscribes: a completed purchase is matched by id against
 * MiceInvasionStore's list, marked Bought and queued in productBought, while a cancel or store
 * error sets errorOccured. A subclass polls both fields from its frame loop and calls
 * ProductBought to apply each purchase. DestroyEvents must be called to unsubscribe, since the
 * static events keep a reference to this component.
 */
using Soomla.Store;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Store
{
    public class StoreBase : MonoBehaviour
    {
        #region Instance attributes

        /// <summary>
        /// Set from event handlers and click callbacks; the subclass reads it and resets it.
        /// </summary>
        protected bool errorOccured = false;
        /// <summary>
        /// Purchases waiting to be applied; filled by OnMarketPurchase and emptied by the subclass.
        /// </summary>
        protected List<StoreProduct> productBought = new List<StoreProduct>();
        /// <summary>
        /// Every button that was given a listener, so OnDestroy can remove those listeners.
        /// </summary>
        protected List<Button> _buttons = new List<Button>();

        #endregion Instance attributes

        #region Destroy

        private void OnDestroy()
        {
            try
            {
                if (_buttons != null)
                {
                    foreach (Button button in _buttons)
                    {
                        button.onClick.RemoveAllListeners();
                    }
                    _buttons.Clear();
                }
            }
            catch
            {
            }
        }

        #endregion Destroy

        /// <summary>
        /// Inicilize store event's.
        /// </summary>
        public void InicializeStoreEvents()
        {
            StoreEvents.OnMarketPurchase += OnMarketPurchase;
            StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
            StoreEvents.OnUnexpectedErrorInStore += OnUnexpectedErrorInStore;
        }

        public void DestroyEvents()
        {
            try
            {
                StoreEvents.OnMarketPurchase -= OnMarketPurchase;
                StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
                StoreEvents.OnUnexpectedErrorInStore -= OnUnexpectedErrorInStore;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Execute according product bought.
        /// </summary>
        /// <param name="product"></param>
        protected void ProductBought(StoreProduct product)
        {
            // RemoveAdvertising has no case and changes nothing here; its effect comes through
            // StoreProduct.Bought. Shell packs add their own quantity, e.g. Shell_500 adds 500.
            switch (product.LocalID)
            {
                case ProductSpriteEnum.CatFrench:
                    {
                        PlayerPrefsManager.CatUniform = (int)CatUniformEnum.French02;
                        break;
                    }
                case ProductSpriteEnum.CatHanover:
                    {
                        PlayerPrefsManager.CatUniform = (int)CatUniformEnum.Hanover;
                        break;
                    }
                case ProductSpriteEnum.MiceItalian:
                    {
                        PlayerPrefsManager.MouseUniform = (int)MouseUniformEnum.Italian;
                        break;
                    }
                case ProductSpriteEnum.MiceWalkdeck:
                    {
                        PlayerPrefsManager.MouseUniform = (int)MouseUniformEnum.Walkdeck;
                        break;
                    }
                case ProductSpriteEnum.MiceWurzbourg:
                    {
                        PlayerPrefsManager.MouseUniform = (int)MouseUniformEnum.Wurzbourg;
                        break;
                    }
                case ProductSpriteEnum.Shell:
                case ProductSpriteEnum.Shell_200:
                case ProductSpriteEnum.Shell_500:
                case ProductSpriteEnum.Shell_1000:
                    {
                        PlayerPrefsManager.AddShells(product.GetShellQuantitty());
                        break;
                    }
            }
        }

        protected void AddOnClickListener(GameObject button, StoreProduct product)
        {
            Button butt = button.GetComponent<Button>();
            _buttons.Add(butt);
            // The lambda captures this product, so each button buys its own item; an exception
            // from BuyItem becomes errorOccured instead of propagating.
            butt.onClick.AddListener(() =>
            {
                try
                {
                    StoreInventory.BuyItem(product.ProductId);
                }
                catch
                {
                    errorOccured = true;
                }
            });
        }

        public void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
        {
            StoreProduct product = null;
            // No break, so if several entries share the id the last one is used; an id not found
            // in the list is ignored.
            foreach (StoreProduct prod in MiceInvasionStore.Instance.GetProducts)
            {
                if (prod.ProductId == pvi.ID)
                {
                    product = prod;
                }
            }
            if (product != null)
            {
                productBought.Add(product);
                product.Bought = true;
            }
        }

        public void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi)
        {
            errorOccured = true;
        }

        public void OnUnexpectedErrorInStore(string message)
        {
            errorOccured = true;
        }
    }
}
