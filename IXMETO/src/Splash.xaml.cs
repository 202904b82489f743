/*
 * Startup page that, on its first appearance, fetches purchased products and then purchased
 * subscriptions through chained callbacks, and only after both does it push SelectOperator. Any
 * later appearance, such as navigating back to it, swaps the Hello panel for Goodbye and pops the
 * page. Goodbye's Reload button pushes SelectOperator again.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace IXMETO
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Splash : ContentPage
	{
        /// <summary>
        /// Appearing fires each time the page is shown, so this flag limits the purchase retrieval
        /// to the first time.
        /// </summary>
        bool initComplete = false;

        public Splash()
		{
			InitializeComponent();
			
			Utils.WriteLog("Splash.Splash: ");
			

            var BackToMain = new TextButtonExt("Reload", "UpgradeButton", true, true, IXMETO_Reload).ProvideValue(null);
            BackToMain.HorizontalOptions = LayoutOptions.Center;
            Goodbye.Children.Add(BackToMain);

            Appearing += Splash_Appearing;
        }

        async void Splash_Appearing(object sender, EventArgs e)
        {
            Utils.WriteLog("Splash.Splash_Appearing: ");

			if (!initComplete)
			{
				// Set before the request starts, so a repeat Appearing before the callbacks return
				// cannot start a second retrieval.
				initComplete = true;			

                Utils.GetApp().GetInAppProducts().RetrievePurchasedProducts( RetrievePurchasedProductsCallback );
			}
			else
			{
				Hello.IsVisible = false;
				Goodbye.IsVisible = true;				
				await Navigation.PopAsync();
			}
        }

        void RetrievePurchasedProductsCallback(List<Product> products)
        {
            Utils.WriteLog("Init.RetrievePurchasedProductsCallback:");
            // Subscriptions are requested only after products return, which fixes the order; the
            // products list itself is not used here.
            Utils.GetApp().GetInAppProducts().RetrievePurchasedSubscriptions(RetrievePurchasedSubscriptionsCallback);
        }

        async void RetrievePurchasedSubscriptionsCallback(List<Product> products)
        {
            Utils.WriteLog("Splash.RetrievePurchasedSubscriptionsCallback: ");
            await Navigation.PushAsync(new SelectOperator());
        }

        async void IXMETO_Reload(System.Object sender, System.EventArgs e)
        {
			Utils.WriteLog("Splash.IXMETO_Reload: ");
            await Navigation.PushAsync(new SelectOperator());            
        }
    }
}
