/*
 * Displays the account type, an ad, the price of a premium upgrade and of two feed subscriptions,
 * and one switch per subscription showing whether it is owned. The constructor starts a chain of
 * callbacks on the shared InAppProducts object. First all products load the upgrade price, then
 * subscriptions load the NFL and NBA prices. Next the purchased products decide whether the
 * account is premium, and only then do purchased subscriptions set the switches. Purchases reuse
 * these callbacks to refresh the page, and the toggle handlers are detached while the code sets
 * the switches so that the change is not treated as a user action.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FeedCentral : ContentPage
	{
        /// <summary>
        /// Set once in the constructor and used by every callback to start the next retrieval or a
        /// purchase.
        /// </summary>
        InAppProducts inAppProducts = null;
        FeedCentralViewModel feedCentralModel = null;

		public FeedCentral()
        {
            InitializeComponent();

            AccountType accountType = Utils.GetApp().getAccountType();
            Utils.InitAd(accountType, Ad, Settings.FeedCentralAd);

            // The cast gives null if the XAML binding context is another type, and every later use
            // of the view model assumes it is not null.
            this.feedCentralModel = this.RootStack.BindingContext as FeedCentralViewModel;
            // This is only the starting state; PurchasedItemsCallback switches it to premium when
            // the upgrade purchase is found.
            this.feedCentralModel.IsPremiumAccount = accountType.Equals(AccountType.Premium); 
            this.feedCentralModel.AccountTypeName = this.feedCentralModel.IsPremiumAccount ? "Premium" : "Basic";

            this.inAppProducts = Utils.GetApp().GetInAppProducts();
            // Starts the chain; ProcessAvailableItems continues it.
            this.inAppProducts.RetrieveAllProducts(ProcessAvailableItems);

            ActionButtonGroup.Children.Add(new TextButtonExt("CLOSE", "HeaderButton",
                true, true, this.CloseBtn_Clicked).ProvideValue(null));
            PremiumUpgradeBtn.Children.Add(new TextButtonExt("UPGRADE TO PREMIUM", "PremiumUpgradeButton", 
                true, true, PremiumUpgradeBtn_Clicked).ProvideValue(null));
            this.Appearing += this.OnAppearing;
        }

        public void OnAppearing(object sender, EventArgs args)
        {
            BreadCrumbsExt.SetNavigator(this.Navigation);
        }

        public void ProcessAvailableItems(List<Product> products)
        {
            // A null list ends the chain here, so the subscription prices, purchases and switch
            // states are not loaded either.
            if (products == null)
                return;

            Utils.WriteLog(String.Format("FeedCentral.ProcessAvailableItems: {0} products available", products.Count));

            // Uses the first product whose Sku matches; if none matches, the price is left
            // unchanged but the chain still continues.
            Product premiumUpgradeProduct = products.Find(item => item.Sku.Equals(Settings.premium_upgrade_sku));
            if (premiumUpgradeProduct != null)
            {
                Utils.WriteLog("FeedCentral.ProcessAvailableItems: Product found, " + premiumUpgradeProduct.Sku + "-" + premiumUpgradeProduct.Title + "-" + premiumUpgradeProduct.Description + "-" + premiumUpgradeProduct.Price);
                this.feedCentralModel.PremiumUpgradePrice = premiumUpgradeProduct.Price;
            }

            this.inAppProducts.RetrieveAllSubscriptions(ProcessAvailableSubscriptions);
        }

        public void ProcessAvailableSubscriptions(List<Product> products)
        {
            if (products == null)
                return;

            Product nflProduct = products.Find(item => item.Sku.Equals(Settings.playerstats_nfl_subscription_sku));
            if (nflProduct != null)
                this.feedCentralModel.NFLFeedPrice = nflProduct.Price;

            Product nbaProduct = products.Find(item => item.Sku.Equals(Settings.playerstats_nba_subscription_sku));
            if (nbaProduct != null)
                this.feedCentralModel.NBAFeedPrice = nbaProduct.Price;

            this.inAppProducts.RetrievePurchasedProducts(PurchasedItemsCallback);
        }

        public void PurchasedItemsCallback(List<Product> products)
        {
            if (products == null)
                return;

            // Subscription states are fetched only when the upgrade is among the purchases;
            // otherwise the switches are not updated by this chain.
            Product premiumUpgradeProduct = products.Find(item => item.Sku.Equals(Settings.premium_upgrade_sku));
            if (premiumUpgradeProduct != null)
            {
                this.Ad.IsVisible = false;
                this.feedCentralModel.IsPremiumAccount = true;
                this.feedCentralModel.AccountTypeName = "Premium";

                this.inAppProducts.RetrievePurchasedSubscriptions(ProcessPurchasedSubscriptions);
            }
        }

        public void ProcessPurchasedSubscriptions(List<Product> products)
        {
            // Detaching first stops the IsToggled assignments below from raising Toggled and
            // starting a purchase or the cancel message; both handlers are attached again at the
            // end.
            this.NFLSubs.Toggled -= this.OnNFLFeedToggled;
            this.NBASubs.Toggled -= this.OnNBAFeedToggled;

            // Both switches start off, so a subscription that is not owned shows as off.
            this.NFLSubs.IsToggled = false;
            this.NBASubs.IsToggled = false;

            this.feedCentralModel.NFLFeedToggled = false;
            this.feedCentralModel.NBAFeedToggled = false;

            if (this.inAppProducts.IsSubscriptionOwned("NFL"))
            {
                this.NFLSubs.IsToggled = true;
                this.feedCentralModel.NFLFeedToggled = true;
            }

            if (this.inAppProducts.IsSubscriptionOwned("NBA"))
            {
                this.NBASubs.IsToggled = true;
                this.feedCentralModel.NBAFeedToggled = true;
            }

            this.NFLSubs.Toggled += this.OnNFLFeedToggled;
            this.NBASubs.Toggled += this.OnNBAFeedToggled;
        }

        public void PremiumUpgradeBtn_Clicked(object sender, EventArgs e)
        {
            // Reusing PurchasedItemsCallback makes a completed upgrade hide the ad and load the
            // subscription states.
            this.inAppProducts.PurchasePremiumUpgrade(PurchasedItemsCallback);
        }

        void OnNFLFeedToggled(object sender, ToggledEventArgs e)
        {
            // NFLFeedToggled must already hold the new switch state when this runs for the branch
            // to match the user's action.
            if (this.feedCentralModel.NFLFeedToggled)
            {
                // Switching on an owned feed does nothing. Otherwise a purchase starts, and its
                // callback resets both switches from ownership, so a purchase that does not
                // complete turns the switch back off.
                if (!this.inAppProducts.IsSubscriptionOwned("NFL"))
                {
                    this.inAppProducts.PurchaseSubscription("NFL", ProcessPurchasedSubscriptions);
                    return;
                }
            }
            else
            {
                // Switching off cannot cancel here, so the switch is forced back on with the
                // handler detached, which stops this assignment from re-entering, and the user is
                // told where to cancel.
                this.NFLSubs.Toggled -= this.OnNFLFeedToggled;
                this.NFLSubs.IsToggled = true;
                DependencyService.Get<INativeEnv>().ShowMessage(Settings.app_name,
                    "You must goto <b><i>Google Play -> Account -> Subscriptions</i></b> to cancel subscription.", null, null);
                this.NFLSubs.Toggled += this.OnNFLFeedToggled;
            }
        }

        void OnNBAFeedToggled(object sender, ToggledEventArgs e)
        {
            // Same logic as OnNFLFeedToggled, for the NBA switch and subscription.
            if (this.feedCentralModel.NBAFeedToggled)
            {
                if (!this.inAppProducts.IsSubscriptionOwned("NBA"))
                {
                    this.inAppProducts.PurchaseSubscription("NBA", ProcessPurchasedSubscriptions);
                    return;
                }
            }
            else
            {
                this.NBASubs.Toggled -= this.OnNBAFeedToggled;
                this.NBASubs.IsToggled = true;
                DependencyService.Get<INativeEnv>().ShowMessage(Settings.app_name,
                    "You must goto <b><i>Google Play -> Account -> Subscriptions</i></b> to cancel subscription.", null, null);
                this.NBASubs.Toggled += this.OnNBAFeedToggled;
            }
        }


        public async void CloseBtn_Clicked(object sender, System.EventArgs e)
        {
            // Returns to the previous page with animation.
            await this.Navigation.PopAsync(true);
        }
	}
}
