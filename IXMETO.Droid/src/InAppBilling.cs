/*
 * Wraps the Android billing library behind callback-style methods. Each public operation first
 * runs ConnectBillingClient, which reuses a ready client or builds a new one and waits for its
 * setup listener. The operation then issues its query and hands the result to the caller's Action,
 * with null standing for failure. A purchase is split across two calls: PurchaseItem stores the
 * requested sku and callback in fields and launches the billing flow, and the library later
 * reports back through OnPurchasesUpdated, which reads those fields. Only one purchase can be in
 * flight per instance.
 */
using Android.BillingClient.Api;
using Android.OS;
using Java.Lang;
using System.Collections.Generic;
using System.Linq;

namespace IXMETO.Droid
{
    /// <summary>
    /// This class is a simple interface to the Android InApp Billing Library
    /// </summary>
    public class InAppBilling : Object, IPurchasesUpdatedListener
    {
        /// <summary>
        /// Cast to Activity both when the client is built and when the billing flow is launched, so
        /// it has to be an Activity.
        /// </summary>
        private Android.Content.Context context;
        private System.Action<string> logger;

        // Android billing library
        private BillingClient billingClient;

        // Data supporting the purchase of items
        private string clientPurchaseItemSku;
        /// <summary>
        /// Set by PurchaseItem and read by OnPurchasesUpdated; a second PurchaseItem before the
        /// first flow returns replaces both this and the sku.
        /// </summary>
        private System.Action<List<Purchase>> clientPurchaseItemCallback;

        // Constructors ---------------------------------------------------------
        public InAppBilling(Android.Content.Context context, System.Action<string> logger)
        {
            this.context = context;
            this.logger = logger;
        }

        // Manage Android Billing Library service state --------------------------
        public void ConnectBillingClient(System.Action<bool> callback)
        {
            logger("InAppBilling.ConnectBillingClient:");

            // A client that exists but is not ready is replaced with a new one rather than
            // reconnected, so the caller waits for a fresh setup result.
            if (billingClient == null || !billingClient.IsReady)
            {
                // Create a new billing client
                billingClient = BillingClient.NewBuilder((Android.App.Activity)context)
                                             .EnablePendingPurchases()
                                             .SetListener(this)
                                             .Build();

                // Start service connection
                logger("InAppBilling.ConnectBillingClient: StartConnection");
                // The caller's callback is not run here; BillingClientStateListener runs it with
                // true or false once setup finishes, so all follow-up work happens asynchronously.
                billingClient.StartConnection(new BillingClientStateListener(callback, logger));
            }
            else
            {
                logger("InAppBilling.ConnectBillingClient: Billing client already connected");
                // When the client is already ready, the callback runs at once on the caller's
                // thread.
                callback(true);
            }
        }

        // Initialize Google Items -----------------------------------------------
        public void GetItemDetails(List<string> skuList, string skuType,
                                   System.Action<List<SkuDetails>> callback)
        {
            // Build the sku list string that will be written to the log
            string skuText = "";
            // Builds a space-separated list for the log, e.g. skus a and b give "a b ".
            skuList.ForEach(sku => skuText += sku + " ");

            logger("InAppBilling.GetItemDetails: " + skuText);

            // Both outcomes end in exactly one callback: a list or null from
            // SkuDetailsResponseListener, or null when the client could not connect.
            ConnectBillingClient(connected =>
            {
                if (connected)
                {
                    // Items/Subscriptions may be purchased
                    var query = SkuDetailsParams.NewBuilder();
                    // skuType selects the catalogue queried; the callers pass
                    // BillingClient.SkuType.Inapp or Subs.
                    query.SetSkusList(skuList).SetType(skuType);

                    // Retreive details for the sku items
                    logger("InAppBilling.GetItemDetails: QuerySkuDetails");
                    billingClient.QuerySkuDetailsAsync(query.Build(),
                        new SkuDetailsResponseListener(callback, logger));
                }
                else
                {
                    logger("InAppBilling.GetItemDetails: Billing client not connected");
                    // Inform the caller that the Billing client is not connected
                    callback(null);
                }
            });
        }

        // Purchase Goods and Services -------------------------------------------
        public void PurchaseItem(string sku, string skuType, System.Action<List<Purchase>> callback)
        {
            // Save these for the Billing flow response
            clientPurchaseItemSku = sku;
            // Stored before connecting because OnPurchasesUpdated, not this method, delivers the
            // purchase result.
            clientPurchaseItemCallback = callback;

            logger("InAppBilling.PurchaseItem: " + sku);

            // Three asynchronous steps run in order: connect, look up the sku's details, then
            // launch the flow. GetItemDetails connects again, which answers at once when the
            // client is already ready.
            ConnectBillingClient(connected =>
            {
                if (connected)
                {
                    // Create a sku list for dependent function
                    var skuList = new List<string>();
                    skuList.Add(sku);

                    // Get information for the sku
                    GetItemDetails(skuList, skuType, skuDetailList =>
                    {
                        // Only the first detail is used, since the query was built from the single
                        // requested sku.
                        if (skuDetailList != null && skuDetailList.Count > 0)
                        {
                            // Launching the flow yields no purchase here; the outcome arrives
                            // later in OnPurchasesUpdated through the listener set on the client.
                            logger($"InAppBilling.PurchaseItem: GetItemDetails returned {skuDetailList.Count} items");

                            // Build the billing flow request
                            var billingFlowParams = BillingFlowParams.NewBuilder()
                                .SetSkuDetails(skuDetailList[0]).Build();

                            // Initiate purchase flow
                            billingClient.LaunchBillingFlow(context as Android.App.Activity, billingFlowParams);
                        }
                        else
                        {
                            logger("InAppBilling.PurchaseItem: GetItemDetails returned 0 items");
                        }
                    });
                }
                else
                {
                    logger("InAppBilling.PurchaseItem: Billing client not connected");
                    // Inform the caller that the Billing client is not connected
                    callback(null);
                }
            });
        }

        // The purchase flow will call this method to officially acknowledge purchase, consume goods,
        // change subscription status, etc.
        public void OnPurchasesUpdated(BillingResult billingResult, IList<Purchase> purchases)
        {
            // Called by the library through SetListener(this) after a billing flow ends. The debug
            // message is logged only for failures, while the code is logged for every result.
            if (billingResult.ResponseCode != BillingResponseCode.Ok)
            {
                logger("InAppBilling.OnPurchasesUpdated: " + billingResult.DebugMessage);
            }

            logger($"InAppBilling.OnPurchasesUpdated: Billing flow returned code {billingResult.ResponseCode}");

            switch (billingResult.ResponseCode)
            {
                case BillingResponseCode.Ok:
                // An item already owned is handled like a success, so the owned purchase is
                // matched and returned the same way.
                case BillingResponseCode.ItemAlreadyOwned:
                    {
                        // Product was successfully purchased
                        if (purchases != null)
                        {
                            foreach (var purchase in purchases)
                            {
                                // Only a purchase for the sku stored by PurchaseItem and in
                                // Purchased state is reported; pending or other purchases in the
                                // list are skipped.
                                if (purchase.Sku.Equals(clientPurchaseItemSku) &&
                                    purchase.PurchaseState == PurchaseState.Purchased)
                                {
                                    // Acknowledge purchase of the requested sku
                                    if (!purchase.IsAcknowledged)
                                    {
                                        logger("InAppBilling.OnPurchasesUpdated: Acknowledge purchase");

                                        var acknowledgePurchaseParams = AcknowledgePurchaseParams
                                            .NewBuilder().SetPurchaseToken(purchase.PurchaseToken).Build();
                                        // Acknowledgement is asynchronous and its result is only
                                        // logged; the client callback below runs without waiting
                                        // for it.
                                        billingClient.AcknowledgePurchase(acknowledgePurchaseParams,
                                            new AcknowledgePurchaseResponseListener(logger));
                                    }

                                    // Inform the client that the sku has been successfully purchased
                                    clientPurchaseItemCallback(new List<Purchase>() { purchase });
                                    // Returns on the first match, so the callback runs once with a
                                    // single-purchase list.
                                    return;
                                }
                            }
                        }
                        break;
                    }
                default:
                    // Any other code, such as a cancelled or failed flow, reports null to the
                    // purchase callback.
                    clientPurchaseItemCallback(null);
                    break;
            }
        }

        // Retrieve items that have been purchased
        public void RetrievePurchasedItems(string skuType, System.Action<List<Purchase>> callback)
        {
            logger("InAppBilling.RetrievePurchasedItems: " + skuType);

            ConnectBillingClient(connected =>
            {
                if (connected)
                {
                    logger("InAppBilling.RetrievePurchasedItems: QueryPurchases");
                    // QueryPurchases returns its result directly, so the callback runs inside the
                    // connection callback.
                    Purchase.PurchasesResult result = billingClient.QueryPurchases(skuType);

                    if (result.BillingResult.ResponseCode == BillingResponseCode.Ok)
                    {
                        logger($"InAppBilling.RetrievePurchasedItems: QueryPurchases returned {result.PurchasesList.Count} items");
                        callback(result.PurchasesList.ToList());
                    }
                    else
                    {
                        logger($"InAppBilling.RetrievePurchasedItems: QueryPurchases failed with code {result.BillingResult.ResponseCode}");
                        // A failed query gives an empty list while a failed connection gives null,
                        // so callers can tell the two apart.
                        callback(new List<Purchase>());
                    }
                }
                else
                {
                    logger("InAppBilling.RetrievePurchasedItems: Billing client not connected");
                    callback(null);
                }
            });
        }

        // Query whether the user's Google Play version is capable of displaying and 
        // purchasing subscriptions
        public bool SubscriptionsSupported()
        {
            // Uses billingClient without connecting first, so an earlier call must have created
            // the client; any code other than Ok counts as unsupported.
            switch (billingClient.IsFeatureSupported(BillingClient.FeatureType.Subscriptions).ResponseCode)
            {
                case BillingResponseCode.Ok:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Adapts the library's details callback to a List action: Ok with a list passes a new List,
    /// and any other code or a null list passes null.
    /// </summary>
    internal class SkuDetailsResponseListener : Object, ISkuDetailsResponseListener
    {
        private System.Action<List<SkuDetails>> clientCallback;
        private System.Action<string> logger;

        public SkuDetailsResponseListener(System.Action<List<SkuDetails>> clientCallback, System.Action<string> logger)
        {
            this.clientCallback = clientCallback;
            this.logger = logger;
        }

        public void OnSkuDetailsResponse(BillingResult billingResult, IList<SkuDetails> skuDetails)
        {
            logger("InAppBilling.GetItemDetails: OnSkuDetailsResponse");

            if (billingResult.ResponseCode == BillingResponseCode.Ok && skuDetails != null)
            {
                logger($"InAppBilling.GetItemDetails: QuerySkuDetails returned {skuDetails.Count} items");
                clientCallback(skuDetails.ToList());
            }
            else
            {
                logger($"InAppBilling.GetItemDetails: QueryPurchases failed with code {billingResult.ResponseCode}");
                clientCallback(null);
            }
        }
    }
    // Billing client initial connection -------------------------------------

    /// <summary>
    /// The handler for connection to the Billing client.
    /// </summary>
    class BillingClientStateListener : Object, IBillingClientStateListener
    {
        /// <summary>
        /// Each StartConnection gets its own listener instance, so callbacks from different
        /// connection attempts stay separate.
        /// </summary>
        private System.Action<bool> callback;
        private System.Action<string> logger;

        /// <summary>
        /// Holds the callbacks used by the handler.
        /// </summary>
        public BillingClientStateListener(System.Action<bool> callback, System.Action<string> logger)
        {
            this.callback = callback;
            this.logger = logger;
        }

        /// <summary>
        /// The callback function that receives the setup finished event.
        /// </summary>
        /// <param name="billingResult">The code that contains the result of the call to 
        /// StartConnection.</param>
        public void OnBillingSetupFinished(BillingResult billingResult)
        {
            if (billingResult.ResponseCode != BillingResponseCode.Ok)
            {
                logger("InAppBilling.ConnectBillingClient: " + billingResult.DebugMessage);
            }
            logger($"InAppBilling.ConnectBillingClient: Billing setup finished with code {billingResult.ResponseCode}");

            // The waiting operation proceeds only when setup returned Ok; every other code reports
            // false.
            callback(billingResult.ResponseCode == BillingResponseCode.Ok);
        }

        /// <summary>
        /// The function that receives the shutdown event.
        /// </summary>
        public void OnBillingServiceDisconnected()
        {
            // Only logs; no reconnect is attempted here, and the next operation reconnects through
            // ConnectBillingClient if the client is no longer ready.
            logger("InAppBilling.ConnectBillingClient: Billing service disconnected");
        }
    }

    /// <summary>
    /// The handler for the purchase acknowledge handler.
    /// </summary>
    class AcknowledgePurchaseResponseListener : Object, IAcknowledgePurchaseResponseListener
    {
        private System.Action<string> logger;

        public AcknowledgePurchaseResponseListener(System.Action<string> logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// The result is logged only; nothing is passed back to the purchase caller.
        /// </summary>
        public void OnAcknowledgePurchaseResponse(BillingResult billingResult)
        {
            if (billingResult.ResponseCode != BillingResponseCode.Ok)
            {
                logger("InAppBilling.OnAcknowledgePurchaseResponse: " + billingResult.DebugMessage);
            }
            logger($"InAppBilling.OnAcknowledgePurchaseResponse: Acknowledge purchase returned code {billingResult.ResponseCode}");
        }
    }
}
