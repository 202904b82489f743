/*
 * Lets the user view and change app-wide settings and store them. The constructor copies each
 * stored AppSettings value into the view model that the XAML binds to, sets up the ad and adds a
 * SAVE button to the header. Saving copies the same fields back, stores them with AppSettings.Save
 * and leaves the page. A setting added to one of these copy steps must also be added to the other.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// Taken from RootStack's BindingContext, so it is the same instance the XAML controls bind
        /// to, and edits in the UI land here.
        /// </summary>
        private SettingsPageViewModel settingsPageViewModel;

        public SettingsPage()
        {
            InitializeComponent();
            // The "as" cast gives null if the binding context is another type, and the assignments
            // below would then throw.
            settingsPageViewModel = (RootStack.BindingContext as SettingsPageViewModel);

            Utils.InitAd(Utils.GetApp().getAccountType(), this.Ad, Settings.SettingsAd);

            settingsPageViewModel.LineupUniqueness = AppSettings.LineupUniqueness;
            settingsPageViewModel.MinimumLineupTotalSalary = AppSettings.MinimumLineupTotalSalary;
            settingsPageViewModel.ShowSingleGameSlates = AppSettings.ShowSingleGameSlates;
            settingsPageViewModel.StackLineupEnabled = AppSettings.StackLineupEnabled;
            settingsPageViewModel.MaxAutoSelectPlayerPoolSize = AppSettings.MaxAutoSelectPlayerPoolSize;
            settingsPageViewModel.DebugModeEnabled = AppSettings.DebugModeEnabled;
            settingsPageViewModel.SelectTopCount = AppSettings.SelectTopCount;
            settingsPageViewModel.SelectRandomCount = AppSettings.SelectRandomCount;

            // The SAVE button is built in code and put in ActionButtonGroup; a click runs
            // SaveBtn_Clicked.
            ActionButtonGroup.Children.Add(new TextButtonExt("SAVE", "HeaderButton", true, true, SaveBtn_Clicked).ProvideValue(null));

            this.Appearing += this.OnAppearing;
        }

        public void OnAppearing(object sender, EventArgs args)
        {
            // Runs each time the page appears and hands this page's Navigation to BreadCrumbsExt.
            BreadCrumbsExt.SetNavigator(this.Navigation);
        }

        public async void SaveBtn_Clicked(object sender, EventArgs e)
        {
            // The log is deleted whenever debug mode is left off on save, including when it was
            // already off.
            if(settingsPageViewModel.DebugModeEnabled == false)
            {
                Utils.DeleteLog();
            }

            AppSettings.LineupUniqueness = settingsPageViewModel.LineupUniqueness;
            AppSettings.MinimumLineupTotalSalary = settingsPageViewModel.MinimumLineupTotalSalary;
            AppSettings.ShowSingleGameSlates = settingsPageViewModel.ShowSingleGameSlates;
            AppSettings.StackLineupEnabled = settingsPageViewModel.StackLineupEnabled;
            AppSettings.MaxAutoSelectPlayerPoolSize = settingsPageViewModel.MaxAutoSelectPlayerPoolSize;
            AppSettings.DebugModeEnabled = settingsPageViewModel.DebugModeEnabled;
            AppSettings.SelectTopCount = settingsPageViewModel.SelectTopCount;
            AppSettings.SelectRandomCount = settingsPageViewModel.SelectRandomCount;
            // Called only after all eight fields are assigned, so every edited value is stored
            // together.
            AppSettings.Save();

            // Pops this page with animation.
            await Navigation.PopAsync(true);
        }
    }
}
