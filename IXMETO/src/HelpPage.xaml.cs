/*
 * Shows help content by pointing the page's HelpView at Settings.HelpLinkURL once the XAML
 * components are built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : ContentPage
    {
        public HelpPage()
        {
            InitializeComponent();
            HelpView.Source = Settings.HelpLinkURL;
        }
    }
}
