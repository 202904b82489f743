/*
 * Wraps the platform store, reached through DependencyService's INativeEnv, to list, check and buy
 * a premium upgrade and per-league subscriptions. Each public method stores the caller's callback
 * in the single clientCallback field and starts a native request; a private callback then logs the
 * result and forwards it. Because of that single field, only one request should be outstanding at
 * a time, or a reply goes to whichever callback was stored last. Purchases are cached in
 * ownedProducts and ownedSubscriptions, which are filled by RetrievePurchasedProducts and
 * RetrievePurchasedSubscriptions and extended by successful purchases. The ownership checks read
 * only these caches.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace IXMETO
{
    public class InAppProducts
    {
        /// <summary>
        /// Both caches start empty, so the ownership checks answer false until a retrieval or
        /// purchase has filled them.
        /// </summary>
        private List<Product> ownedProducts = new List<Product>();
        private List<Product> ownedSubscriptions = new List<Product>();

        /// <summary>
        /// Shared by every request; each public call overwrites it before the native call starts.
        /// </summary>
        private Action<List<Product>> clientCallback;

        /// <summary>
        /// Matches "NFL" and "NBA" exactly; any other name, including a different casing, yields an
        /// empty string.
        /// </summary>
        private string LookupSubscriptionSku(string league)
        {
            switch (league)
            {
                case "NFL": return Settings.playerstats_nfl_subscription_sku;
                case "NBA": return Settings.playerstats_nba_subscription_sku;
            }
            return "";
        }

        public void RetrieveAllProducts(Action<List<Product>> callback)
        {
            Utils.WriteLog("InAppProducts.RetrieveAllProducts:");

            clientCallback = callback;
            // Only the premium upgrade SKU is requested.
            DependencyService.Get<INativeEnv>()
                .GetAvailableItems(new List<string> { Settings.premium_upgrade_sku },
                                   RetrieveAllProductsCallback,
                                   Utils.WriteLog);
        }

        private void RetrieveAllProductsCallback(List<Product> products)
        {
            int count;

            // The products list may be null. The count is then logged as 0, and null is still
            // forwarded unchanged to the caller.
            count = (products != null) ? products.Count : 0;
            Utils.WriteLog($"InAppProducts.RetrieveAllProductsCallback: {count} products returned");
            clientCallback.Invoke(products);
        }

        public void RetrieveAllSubscriptions(Action<List<Product>> callback)
        {
            Utils.WriteLog("InAppProducts.RetrieveAllSubscriptions:");

            clientCallback = callback;
            // Both league subscription SKUs are requested in a single call.
            DependencyService.Get<INativeEnv>()
                .GetAvailableSubscriptions(new List<string>{ Settings.playerstats_nfl_subscription_sku,
                                                             Settings.playerstats_nba_subscription_sku },
                                           RetrieveAllSubscriptionsCallback,
                                           Utils.WriteLog);
        }

        private void RetrieveAllSubscriptionsCallback(List<Product> products)
        {
            int count;

            count = (products != null) ? products.Count : 0;
            Utils.WriteLog($"InAppProducts.RetrieveAllSubscriptionsCallback: {count} products returned");
            clientCallback.Invoke(products);
        }

        public void RetrievePurchasedProducts(Action<List<Product>> callback)
        {
            Utils.WriteLog("InAppProducts.RetrievePurchasedProducts:");

            clientCallback = callback;
            DependencyService.Get<INativeEnv>()
                .RetrievePurchasedItems(RetrievePurchasedProductsCallback,
                                        Utils.WriteLog);
        }

        private void RetrievePurchasedProductsCallback(List<Product> products)
        {
            int count;

            count = (products != null) ? products.Count : 0;
            Utils.WriteLog($"InAppProducts.RetrievePurchasedProductsCallback: {count} products returned");
            // A null reply keeps the previous cache, so the caller then receives the old list
            // rather than null.
            if (products != null)
            {
                // Copying the reply keeps the cache separate from the list the native side
                // returned.
                ownedProducts = new List<Product>(products);
            }
            clientCallback.Invoke(ownedProducts);
        }

        public void RetrievePurchasedSubscriptions(Action<List<Product>> callback)
        {
            Utils.WriteLog("InAppProducts.RetrievePurchasedSubscriptions:");

            clientCallback = callback;
            DependencyService.Get<INativeEnv>()
                .RetrievePurchasedSubscriptions(RetrievePurchasedSubscriptionsCallback,
                                                Utils.WriteLog);
        }

        private void RetrievePurchasedSubscriptionsCallback(List<Product> products)
        {
            int count;

            count = (products != null) ? products.Count : 0;
            Utils.WriteLog($"InAppProducts.RetrievePurchasedSubscriptionsCallback: {count} products returned");
            // As with products, a null reply keeps the earlier subscriptions and hands them to the
            // caller.
            if (products != null)
            {
                ownedSubscriptions = new List<Product>(products);
            }
            clientCallback.Invoke(ownedSubscriptions);
        }

        public bool IsPremiumUpgradeOwned()
        {
            // Matches an exact SKU in the cache; the result reflects only what has been retrieved
            // or purchased so far.
            return (ownedProducts.Find(item => item.Sku.Equals(Settings.premium_upgrade_sku)) != null);
        }

        public bool IsSubscriptionOwned(string league)
        {
            // The league's SKU is looked up again for each cached item compared.
            return (ownedSubscriptions.Find(item => item.Sku.Equals(LookupSubscriptionSku(league))) != null);
        }

        public void PurchasePremiumUpgrade(Action<List<Product>> callback)
        {
            Utils.WriteLog("InAppProducts.PurchasePremiumUpgrade:");

            clientCallback = callback;
            DependencyService.Get<INativeEnv>()
                .PurchaseItem(Settings.premium_upgrade_sku,
                              PurchasePremiumUpgradeCallback,
                              Utils.WriteLog);
        }

        private void PurchasePremiumUpgradeCallback(List<Product> products)
        {
            // Success means a non-empty reply. A null or empty reply counts as failure, and the
            // caller receives null.
            if (products != null && products.Count > 0)
            {
                Utils.WriteLog("InAppProducts.PurchasePremiumUpgradeCallback: Purchase successful");
                // Appending updates ownership at once, so IsPremiumUpgradeOwned reflects the
                // purchase without another retrieval.
                ownedProducts.AddRange(products);
                clientCallback.Invoke(products);
            }
            else
            {
                Utils.WriteLog("InAppProducts.PurchasePremiumUpgradeCallback: Purchase failed");
                clientCallback.Invoke(null);
            }
        }

        public void PurchaseSubscription(string league, Action<List<Product>> callback)
        {
            Utils.WriteLog("InAppProducts.PurchaseSubscription:");

            clientCallback = callback;
            DependencyService.Get<INativeEnv>()
                .PurchaseSubscription(LookupSubscriptionSku(league),
                                      PurchaseSubscriptionCallback,
                                      Utils.WriteLog);
        }

        private void PurchaseSubscriptionCallback(List<Product> products)
        {
            if (products != null && products.Count > 0)
            {
                Utils.WriteLog("InAppProducts.PurchaseSubscriptionCallback: Subscription successful");
                // Successful subscriptions extend the cache immediately, so IsSubscriptionOwned
                // sees them without another retrieval.
                ownedSubscriptions.AddRange(products);
                clientCallback.Invoke(products);
            }
            else
            {
                Utils.WriteLog("InAppProducts.PurchaseSubscriptionCallback: Subscription failed");
                clientCallback.Invoke(null);
            }
        }
    }
}
