// Stand-in for Google Play Billing (Android.BillingClient.Api). The store is unpaid: it sells the
// app's products at the prices of its small table, owns nothing, and every purchase flow ends with
// the user cancelling, unless a test's own call granted the SKU. Listeners answer on the main
// looper, as the real client does.
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.BillingClient.Api
{
    public enum BillingResponseCode
    {
        ServiceDisconnected = -1,
        Ok = 0,
        UserCancelled = 1,
        ItemUnavailable = 4,
        ItemAlreadyOwned = 7
    }

    public enum PurchaseState
    {
        UnspecifiedState = 0,
        Purchased = 1,
        Pending = 2
    }

    public class BillingResult
    {
        public BillingResult(BillingResponseCode responseCode, string debugMessage = "")
        {
            ResponseCode = responseCode;
            DebugMessage = debugMessage;
        }

        public BillingResponseCode ResponseCode { get; }
        public string DebugMessage { get; }
    }

    public class SkuDetails
    {
        public string Sku { get; internal set; }
        public string Type { get; internal set; }
        public string Title { get; internal set; }
        public string Description { get; internal set; }
        public string Price { get; internal set; }
    }

    public class Purchase
    {
        public string Sku { get; internal set; }
        public PurchaseState PurchaseState { get; internal set; }
        public bool IsAcknowledged { get; internal set; }
        public string PurchaseToken { get; internal set; }

        public class PurchasesResult
        {
            public BillingResult BillingResult { get; internal set; }
            public IList<Purchase> PurchasesList { get; internal set; }
        }
    }

    public interface IPurchasesUpdatedListener
    {
        void OnPurchasesUpdated(BillingResult billingResult, IList<Purchase> purchases);
    }

    public interface IBillingClientStateListener
    {
        void OnBillingSetupFinished(BillingResult billingResult);
        void OnBillingServiceDisconnected();
    }

    public interface ISkuDetailsResponseListener
    {
        void OnSkuDetailsResponse(BillingResult billingResult, IList<SkuDetails> skuDetails);
    }

    public interface IAcknowledgePurchaseResponseListener
    {
        void OnAcknowledgePurchaseResponse(BillingResult billingResult);
    }

    /// <summary>What the billing library's builders share: the object built, handed out by Build.</summary>
    public class BuilderOf<T> where T : new()
    {
        protected readonly T built = new T();

        public T Build()
        {
            return built;
        }
    }

    public class SkuDetailsParams
    {
        internal List<string> Skus;
        internal string Type;

        public static Builder NewBuilder()
        {
            return new Builder();
        }

        public class Builder : BuilderOf<SkuDetailsParams>
        {
            public Builder SetSkusList(IList<string> skus)
            {
                built.Skus = skus.ToList();
                return this;
            }

            public Builder SetType(string type)
            {
                built.Type = type;
                return this;
            }
        }
    }

    public class BillingFlowParams
    {
        internal SkuDetails SkuDetails;

        public static Builder NewBuilder()
        {
            return new Builder();
        }

        public class Builder : BuilderOf<BillingFlowParams>
        {
            public Builder SetSkuDetails(SkuDetails skuDetails)
            {
                built.SkuDetails = skuDetails;
                return this;
            }
        }
    }

    public class AcknowledgePurchaseParams
    {
        internal string PurchaseToken;

        public static Builder NewBuilder()
        {
            return new Builder();
        }

        public class Builder : BuilderOf<AcknowledgePurchaseParams>
        {
            public Builder SetPurchaseToken(string purchaseToken)
            {
                built.PurchaseToken = purchaseToken;
                return this;
            }
        }
    }

    public class BillingClient
    {
        public static class SkuType
        {
            public const string Inapp = "inapp";
            public const string Subs = "subs";
        }

        public static class FeatureType
        {
            public const string Subscriptions = "subscriptions";
        }

        /// <summary>What the store sells: SKU, type, title, description and price.</summary>
        static readonly SkuDetails[] catalog =
        {
            new SkuDetails { Sku = "premium_upgrade", Type = SkuType.Inapp, Title = "Premium Upgrade", Description = "Unlimited lineups, no ads", Price = "$4.99" },
            new SkuDetails { Sku = "playerstats_nfl_subscription", Type = SkuType.Subs, Title = "NFL Player News", Description = "NFL injury status and news", Price = "$1.99" },
            new SkuDetails { Sku = "playerstats_nba_subscription", Type = SkuType.Subs, Title = "NBA Player News", Description = "NBA injury status and news", Price = "$1.99" }
        };

        static readonly HashSet<string> granted = new HashSet<string>();

        /// <summary>For tests only: the store owns this SKU from now on, and its purchase succeeds.</summary>
        public static void Grant(string sku)
        {
            granted.Add(sku);
        }

        /// <summary>For tests only: the store owns nothing again.</summary>
        public static void RevokeAll()
        {
            granted.Clear();
        }

        IPurchasesUpdatedListener listener;

        public bool IsReady { get; private set; }

        public static Builder NewBuilder(Android.Content.Context context)
        {
            return new Builder();
        }

        public class Builder
        {
            readonly BillingClient client = new BillingClient();

            public Builder EnablePendingPurchases()
            {
                return this;
            }

            public Builder SetListener(IPurchasesUpdatedListener listener)
            {
                client.listener = listener;
                return this;
            }

            public BillingClient Build()
            {
                // Hands out the client without any checks, whereas the real Build throws when
                // EnablePendingPurchases was not called or no purchases listener was set.
                return client;
            }
        }

        public void StartConnection(IBillingClientStateListener stateListener)
        {
            Looper.MainLooper.Post(() =>
            {
                IsReady = true;
                stateListener.OnBillingSetupFinished(new BillingResult(BillingResponseCode.Ok));
            });
        }

        public void QuerySkuDetailsAsync(SkuDetailsParams query, ISkuDetailsResponseListener responseListener)
        {
            // Answers Ok even before StartConnection has finished, unlike the real client, which
            // reports ServiceDisconnected while it is not connected.
            IList<SkuDetails> found = catalog.Where(sku => sku.Type == query.Type && query.Skus.Contains(sku.Sku)).ToList();
            Looper.MainLooper.Post(() => responseListener.OnSkuDetailsResponse(new BillingResult(BillingResponseCode.Ok), found));
        }

        public BillingResult LaunchBillingFlow(Android.App.Activity activity, BillingFlowParams flowParams)
        {
            string sku = flowParams.SkuDetails.Sku;
            Looper.MainLooper.Post(() =>
            {
                if (granted.Contains(sku))
                {
                    listener.OnPurchasesUpdated(new BillingResult(BillingResponseCode.Ok), new List<Purchase> { Owned(sku) });
                }
                else
                {
                    listener.OnPurchasesUpdated(new BillingResult(BillingResponseCode.UserCancelled, "The user cancelled."), null);
                }
            });
            return new BillingResult(BillingResponseCode.Ok);
        }

        public void AcknowledgePurchase(AcknowledgePurchaseParams acknowledgeParams, IAcknowledgePurchaseResponseListener responseListener)
        {
            // Reports Ok but marks nothing: Owned builds a fresh Purchase with IsAcknowledged
            // false on every query, whereas the real store keeps the purchase acknowledged from
            // then on.
            Looper.MainLooper.Post(() => responseListener.OnAcknowledgePurchaseResponse(new BillingResult(BillingResponseCode.Ok)));
        }

        public Purchase.PurchasesResult QueryPurchases(string skuType)
        {
            return new Purchase.PurchasesResult
            {
                BillingResult = new BillingResult(BillingResponseCode.Ok),
                PurchasesList = catalog.Where(sku => sku.Type == skuType && granted.Contains(sku.Sku)).Select(sku => Owned(sku.Sku)).ToList()
            };
        }

        public BillingResult IsFeatureSupported(string feature)
        {
            // Answers Ok for every feature, whereas the real client's answer depends on the device
            // and its Play Store.
            return new BillingResult(BillingResponseCode.Ok);
        }

        static Purchase Owned(string sku)
        {
            // The token is fixed per SKU, so repeat purchases of one SKU share it, while real
            // tokens are opaque and differ per purchase.
            return new Purchase { Sku = sku, PurchaseState = PurchaseState.Purchased, PurchaseToken = "token-" + sku };
        }
    }
}
