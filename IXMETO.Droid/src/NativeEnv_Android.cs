/*
 * Implements the shared INativeEnv for Android, registered with the Xamarin.Forms
 * DependencyService, to supply storage folders, run billing operations and show dialogs. Each
 * billing method stores the caller's callback and logger in a property and creates a new
 * InAppBilling on the current Forms context. It passes one of its own callback methods, which
 * converts SkuDetails or Purchase objects into Product values and forwards them to the stored
 * callback. A second call of the same kind before the first answers redirects both answers to the
 * newer callback.
 */
using Android.BillingClient.Api;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Text;
using Android.Widget;
using System.Collections.Generic;
using Xamarin.Forms;

[assembly: Dependency(typeof(IXMETO.Droid.NativeEnv_Android))]

namespace IXMETO.Droid
{
    class NativeEnv_Android : INativeEnv
    {
        /// <summary>
        /// There is one property per operation, so item and subscription requests in flight
        /// together answer to their own callers; Logger is shared and replaced by every call.
        /// </summary>
        System.Action<List<Product>> ClientAvailableItemsCallback { get; set; }
        System.Action<List<Product>> ClientAvailableSubscriptionsCallback { get; set; }
        System.Action<List<Product>> ClientPurchasedItemsCallback { get; set; }
        System.Action<List<Product>> ClientPurchasedSubscriptionsCallback { get; set; }
        System.Action<List<Product>> ClientPurchaseItemCallback { get; set; }
        System.Action<List<Product>> ClientPurchaseSubscriptionCallback { get; set; }
        System.Action<string> Logger { get; set; }

        public string GetApplicationDataFolder(string app_folder_name)
        {
            // app_folder_name is appended without a separator, so it should begin with one; e.g.
            // "/x" gives the app's external Download directory path followed by "/x".
            return Android.App.Application.Context.GetExternalFilesDir(Environment.DirectoryDownloads).AbsolutePath
                + app_folder_name;
        }

        public string GetApplicationDownloadFolder(string app_folder_name)
        {
            // Unlike the data folder, this is the device's shared public Download directory rather
            // than the app's own external files area.
            return Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).AbsolutePath
                + app_folder_name;
        }

        public void GetAvailableItems(List<string> skuList, System.Action<List<Product>> availableItemsCallback, System.Action<string> logger)
        {
            ClientAvailableItemsCallback = availableItemsCallback;
            Logger = logger;

            // skuList must be non-null, since its Count is read before any query.
            Logger($"NativeEnv_Android.GetAvailableItems: {skuList.Count} skus requested");

            // A new InAppBilling on every call means a new billing client and connection for every
            // request. Forms.Context is cast to Activity inside InAppBilling, so it has to be the
            // current Activity.
            var inAppBilling = new InAppBilling(Forms.Context, Logger);
            inAppBilling.GetItemDetails(skuList, BillingClient.SkuType.Inapp, GetAvailableItemsCallback);
        }

        public void GetAvailableSubscriptions(List<string> skuList,
            System.Action<List<Product>> availableSubscriptionsCallback, System.Action<string> logger)
        {
            ClientAvailableSubscriptionsCallback = availableSubscriptionsCallback;
            Logger = logger;

            Logger($"NativeEnv_Android.GetAvailableSubscriptions: {skuList.Count} skus requested");

            var inAppBilling = new InAppBilling(Forms.Context, Logger);
            inAppBilling.GetItemDetails(skuList, BillingClient.SkuType.Subs, GetAvailableSubcriptionsCallback);
        }

        void GetAvailableItemsCallback(List<SkuDetails> skuDetailList)
        {
            // An empty list, not null, is passed on when the details query or connection fails, so
            // the caller sees failure and no products alike.
            var productList = new List<Product>();

            if (skuDetailList != null)
            {
                Logger($"NativeEnv_Android.GetAvailableItemsCallback: {skuDetailList.Count} items returned");

                foreach (var skuDetail in skuDetailList)
                {
                    // Copies the four display fields; Price is the library's formatted price
                    // string.
                    productList.Add(new Product()
                    {
                        Sku = skuDetail.Sku,
                        Title = skuDetail.Title,
                        Description = skuDetail.Description,
                        Price = skuDetail.Price
                    });
                }

            }
            else
            {
                Logger($"NativeEnv_Android.GetAvailableItemsCallback: 0 items returned");
            }

            Logger($"NativeEnv_Android.GetAvailableItemsCallback: Invoke AvailableItemsCallback with {productList.Count} products");
            ClientAvailableItemsCallback(productList);
        }

        /// <summary>
        /// Same conversion as GetAvailableItemsCallback, answering the subscriptions caller
        /// instead.
        /// </summary>
        void GetAvailableSubcriptionsCallback(List<SkuDetails> skuDetailList)
        {
            var productList = new List<Product>();

            if (skuDetailList != null)
            {
                Logger($"NativeEnv_Android.GetAvailableSubcriptionsCallback: {skuDetailList.Count} subscriptions returned");

                foreach (var skuDetail in skuDetailList)
                {
                    productList.Add(new Product()
                    {
                        Sku = skuDetail.Sku,
                        Title = skuDetail.Title,
                        Description = skuDetail.Description,
                        Price = skuDetail.Price
                    });
                }

            }
            else
            {
                Logger($"NativeEnv_Android.GetAvailableSubcriptionsCallback: 0 subscriptions returned");
            }

            Logger($"NativeEnv_Android.GetAvailableItemsCallback: Invoke AvailableSubscriptionsCallback with {productList.Count} subscriptions");
            ClientAvailableSubscriptionsCallback(productList);
        }

        /// <summary>
        /// Lists the Inapp purchases the billing client reports; RetrievePurchasedSubscriptions
        /// does the same with Subs.
        /// </summary>
        public void RetrievePurchasedItems(System.Action<List<Product>> purchasedItemsCallback, System.Action<string> logger)
        {
            ClientPurchasedItemsCallback = purchasedItemsCallback;
            Logger = logger;

            Logger($"NativeEnv_Android.RetrievePurchasedItems: ");

            var inAppBilling = new InAppBilling(Forms.Context, Logger);
            inAppBilling.RetrievePurchasedItems(BillingClient.SkuType.Inapp, RetrievePurchasedItemsCallback);
        }

        public void RetrievePurchasedSubscriptions(System.Action<List<Product>> purchasedSubscriptionsCallback, System.Action<string> logger)
        {
            ClientPurchasedSubscriptionsCallback = purchasedSubscriptionsCallback;
            Logger = logger;

            Logger($"NativeEnv_Android.RetrievePurchasedSubscriptions: ");

            var inAppBilling = new InAppBilling(Forms.Context, Logger);
            inAppBilling.RetrievePurchasedItems(BillingClient.SkuType.Subs, RetrievePurchasedSubscriptionsCallback);
        }

        public void RetrievePurchasedItemsCallback(List<Purchase> purchases)
        {
            var rtv = new List<Product>();

            // purchases is null when the client could not connect and empty when the query failed;
            // both reach the caller as an empty list.
            if (purchases != null)
            {
                Logger($"NativeEnv_Android.RetrievePurchasedItemsCallback: {purchases.Count} items returned");

                // Only include items that have been purchased
                foreach (var purchase in purchases)
                {
                    // Pending purchases are dropped, and only the sku is carried into Product
                    // while its other fields stay unset.
                    if (purchase.PurchaseState.Equals(PurchaseState.Purchased))
                    {
                        rtv.Add(new Product() { Sku = purchase.Sku });
                    }
                }
            }
            else
            {
                Logger($"NativeEnv_Android.RetrievePurchasedItemsCallback: 0 items returned");
            }

            Logger($"NativeEnv_Android.RetrievePurchasedItemsCallback: Invoke PurchasedItemsCallback with {rtv.Count} items");
            ClientPurchasedItemsCallback(rtv);
         }

        /// <summary>
        /// Same filtering as RetrievePurchasedItemsCallback, applied to subscription purchases.
        /// </summary>
        public void RetrievePurchasedSubscriptionsCallback(List<Purchase> purchases)
        {
            var rtv = new List<Product>();

            if (purchases != null)
            {
                Logger($"NativeEnv_Android.RetrievePurchasedSubscriptionsCallback: {purchases.Count} subscriptions returned");

                // Only include items that have been purchased
                foreach (var purchase in purchases)
                {
                    if (purchase.PurchaseState.Equals(PurchaseState.Purchased))
                    {
                        rtv.Add(new Product() { Sku = purchase.Sku });
                    }
                }
            }
            else
            {
                Logger($"NativeEnv_Android.RetrievePurchasedSubscriptionsCallback: 0 subscriptions returned");
            }

            Logger($"NativeEnv_Android.RetrievePurchasedSubscriptionsCallback: Invoke PurchasedSubscriptionsCallback with {rtv.Count} subscriptions");
            ClientPurchasedSubscriptionsCallback(rtv);
        }

        public void PurchaseItem(string sku, System.Action<List<Product>> purchaseItemCallback, System.Action<string> logger)
        {
            ClientPurchaseItemCallback = purchaseItemCallback;
            Logger = logger;

            Logger($"NativeEnv_Android.PurchaseItem: " + sku);

            var inAppBilling = new InAppBilling(Forms.Context, Logger);
            // The answer comes through PurchaseItemCallback once the billing flow reports back or
            // the connection fails.
            inAppBilling.PurchaseItem(sku, BillingClient.SkuType.Inapp, PurchaseItemCallback);
        }

        public void PurchaseSubscription(string sku, System.Action<List<Product>> purchaseSubscriptionCallback, System.Action<string> logger)
        {
            ClientPurchaseSubscriptionCallback = purchaseSubscriptionCallback;
            Logger = logger;

            Logger($"NativeEnv_Android.PurchaseSubscription: " + sku);

            var inAppBilling = new InAppBilling(Forms.Context, Logger);
            inAppBilling.PurchaseItem(sku, BillingClient.SkuType.Subs, PurchaseSubscriptionCallback);
        }

        public void PurchaseItemCallback(List<Purchase> purchases)
        {
            // Unlike the retrieve callbacks, null is kept here. A null from InAppBilling, meaning
            // no connection or a flow that ended with a failure code, reaches the caller as null,
            // while a matched purchase arrives as a one-item list.
            List<Product> rtv = null;

            if (purchases != null)
            {
                Logger($"NativeEnv_Android.PurchaseItemCallback: {purchases.Count} items returned");

                rtv = new List<Product>();

                // Only include items that have been purchased
                foreach (var purchase in purchases)
                {
                    // InAppBilling forwards only Purchased purchases, so this filter keeps the
                    // single purchase it sends.
                    if (purchase.PurchaseState.Equals(PurchaseState.Purchased))
                    {
                        rtv.Add(new Product() { Sku = purchase.Sku });
                    }
                }

                Logger($"NativeEnv_Android.RetrievePurchasedItemsCallback: Invoke PurchaseItemCallback with {rtv.Count} items");
            }
            else
            {
                Logger($"NativeEnv_Android.PurchaseItemCallback: 0 items returned");
            }

            ClientPurchaseItemCallback(rtv);
        }

        /// <summary>
        /// Mirrors PurchaseItemCallback for subscriptions, including null for a failed or cancelled
        /// flow.
        /// </summary>
        public void PurchaseSubscriptionCallback(List<Purchase> purchases)
        {
            List<Product> rtv = null;

            if (purchases != null)
            {
                Logger($"NativeEnv_Android.PurchaseSubscriptionCallback: {purchases.Count} subscriptions returned");

                rtv = new List<Product>();

                // Only include items that have been purchased
                foreach (var purchase in purchases)
                {
                    if (purchase.PurchaseState.Equals(PurchaseState.Purchased))
                    {
                        rtv.Add(new Product() { Sku = purchase.Sku });
                    }
                }

                Logger($"NativeEnv_Android.PurchaseSubscriptionCallback: Invoke PurchaseSubscriptionCallback with {rtv.Count} subscriptions");
            }
            else
            {
                Logger($"NativeEnv_Android.PurchaseSubscriptionCallback: 0 subscriptions returned");
            }

            ClientPurchaseSubscriptionCallback(rtv);
        }

        public void ShowMessage(string title, string message, string url, Rating rating)
        {
            // Forms.Context is cast to Activity, which the dialog builder needs.
            MessageBox.Show((Android.App.Activity)Forms.Context, title, message, url, rating);
        }

        public void ConfirmMessage(string title, string message, ConfirmCallback callback)
        {
            // The callback's OnOk or OnCancel runs later from a button click, after this method
            // has returned.
            MessageBox.Confirm((Android.App.Activity)Forms.Context, title, message, null, callback);
        }
    }
}
