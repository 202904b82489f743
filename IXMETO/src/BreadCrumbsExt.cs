/*
 * Builds a horizontal breadcrumb bar with a home image button, then an operator text button, then
 * a sport text button, and opens the matching selection page when one is tapped. The navigator,
 * operator and league are static properties, so every bar built by this extension shares them.
 * SetNavigator must run before taps do anything, and SetFantasyOperator and SetSport fill in the
 * two text buttons of a bar after it is built. The operator and sport taps first download a file
 * through Utils and push the next page only from the download callback, which is moved onto the UI
 * thread.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace IXMETO
{
    public class BreadCrumbsExt : IMarkupExtension<StackLayout>, IMarkupExtension
    {
        /// <summary>
        /// Static, so a value set from one page applies to the tap handlers of every breadcrumb
        /// bar; each handler does nothing while it is null.
        /// </summary>
        public static INavigation Navigation { get; set; }
        public static String FantasyOperator { get; set; }
        public static String League { get; set; }



        public StackLayout ProvideValue(IServiceProvider serviceProvider) 
        {
            // Child order is fixed: index 0 is home, 1 is operator and 2 is sport, and
            // SetFantasyOperator and SetSport find the buttons by those indices.
            var breadCrumbs = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };


            var homeButton = new ImageButton
            {
                Source = ImageSource.FromResource("IXMETO.images.logo.png", typeof(ImageResourceExt).Assembly),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
            };

            homeButton.Style = (Style)Application.Current.Resources["IXMETOButton"];
            homeButton.Clicked += HomeButton_Clicked;

            // Add home button
            breadCrumbs.Children.Add(homeButton);


            // Starts with empty text; SetFantasyOperator later sets its text and colour and makes
            // it visible and enabled.
            TextButtonExt operatorButton = new TextButtonExt ("", "BreadCrumbButton", false, true, OperatorButton_Clicked );

            // Add operator button
            breadCrumbs.Children.Add(operatorButton.ProvideValue(null));


            TextButtonExt sportButton = new TextButtonExt ("", "BreadCrumbButton", false, true, SportButton_Clicked);

            // Add sport button
            breadCrumbs.Children.Add(sportButton.ProvideValue(null));


            return breadCrumbs;
        }


        private async void SportButton_Clicked (object sender, EventArgs e)
        {
            if(Navigation != null)
            {
                // The tapped control's own text is passed on as the league, so the cast requires
                // the sender to be a Label.
                Utils.DownloadGamesFile(FantasyOperator, ((Label)sender).Text, OnGamesFileDownloadCompleted);
            }
        }


        private void OnGamesFileDownloadCompleted(String league)
        {
            // Queues the push onto the main thread whatever thread the download callback runs on,
            // because page navigation must happen on the UI thread.
            Device.BeginInvokeOnMainThread(async () => 
            {
                await Navigation.PushAsync(new SelectSlate (FantasyOperator, league));
            });
        }


        private async void OperatorButton_Clicked (object sender, EventArgs e)
        {
            if(Navigation != null && FantasyOperator != null)
            {
                Utils.DownloadSportsFile(FantasyOperator, OnLeaguesFileDownloadCompleted);
            }
        }


        private void OnLeaguesFileDownloadCompleted(String fantasyOperator)
        {
            Device.BeginInvokeOnMainThread(async () => 
            {
                await Navigation.PushAsync(new SelectLeague(fantasyOperator));
            });
        }


        private async void HomeButton_Clicked(object sender, EventArgs e)
        {
            if(Navigation != null)
            {
                await Navigation.PushAsync(new SelectOperator());
            }
        }


        object IMarkupExtension.ProvideValue (IServiceProvider serviceProvider)
        {
            return (this as IMarkupExtension<StackLayout>).ProvideValue (serviceProvider);
        }


        public static void SetNavigator (INavigation navigation)
        {
            Navigation = navigation;
        }


        public static void SetFantasyOperator (StackLayout slBreadCrumbs, String fantasyOperator)
        {
            FantasyOperator = fantasyOperator;

            // The colour string is read as "#RRGGBB", with characters 1–2, 3–4 and 5–6 parsed as
            // hex bytes, so "#1A2B3C" gives red 26, green 43 and blue 60; a shorter string makes
            // Substring throw.
            var colorString = SelectOperator.OperatorColor(fantasyOperator);

            // Requires a bar built by ProvideValue, where index 1 is the operator button; the cast
            // throws if that child is not a Label.
            var operatorLabel = (Label)slBreadCrumbs.Children[1];

            operatorLabel.Text = SelectOperator.OperatorShortName(fantasyOperator);
            operatorLabel.TextColor = Color.FromRgb(int.Parse(colorString.Substring(1, 2), NumberStyles.HexNumber),
                    int.Parse(colorString.Substring(3, 2), NumberStyles.HexNumber), int.Parse(colorString.Substring(5, 2), 
                    NumberStyles.HexNumber));

            operatorLabel.IsVisible = true;
            operatorLabel.IsEnabled = true;
        }


        public static void SetSport (StackLayout slBreadCrumbs, String league)
        {
            League = league;

            var colorString = SelectLeague.LeagueColor(league);

            // Index 2 is the sport button in a bar from ProvideValue, and the league name itself
            // becomes its text.
            var sportLabel = (Label)slBreadCrumbs.Children[2];

            sportLabel.Text = league;
            sportLabel.TextColor = Color.FromRgb(int.Parse(colorString.Substring(1, 2), NumberStyles.HexNumber),
                int.Parse(colorString.Substring(3, 2), NumberStyles.HexNumber), int.Parse(colorString.Substring(5, 2), 
                    NumberStyles.HexNumber));

            sportLabel.IsVisible = true;
            sportLabel.IsEnabled = true;
        }
    }
}
