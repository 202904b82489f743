using Xamarin.Forms;

namespace IXMETO
{
    /// <summary>
    /// Placeholder for a banner ad; each platform renders it natively from AdUnitId.
    /// </summary>
    public class AdMobView : View
    {
        public static readonly BindableProperty AdUnitIdProperty =
            BindableProperty.Create("AdUnitId", typeof(string), typeof(AdMobView), default(string));

        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }
    }
}
