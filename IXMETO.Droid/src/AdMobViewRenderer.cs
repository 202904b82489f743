/*
 * Renders the shared AdMobView element on Android as a native banner AdView. It builds the banner
 * when an element is first attached and rebuilds it whenever the element's ad unit id changes, and
 * CreateAdView is the one place a banner is built and loaded.
 */
using Android.Content;
using Android.Gms.Ads;
using IXMETO.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(IXMETO.AdMobView), typeof(IXMETO.Droid.AdMobViewRenderer))]

namespace IXMETO.Droid
{
    internal class AdMobViewRenderer : ViewRenderer<AdMobView, AdView>
    {
        public AdMobViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<AdMobView> e)
        {
            base.OnElementChanged(e);

            // Control is checked so that a renderer reused for a new element keeps its existing
            // banner instead of building a second one.
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(CreateAdView());
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only a new ad unit id reaches the native side, as a new banner with its size and an
            // ad request: an AdView takes its id once. Other property changes are ignored.
            if (e.PropertyName == AdMobView.AdUnitIdProperty.PropertyName)
            {
                SetNativeControl(CreateAdView());
            }
        }

        private AdView CreateAdView()
        {
            // With no ad unit id, a bare AdView is returned with no size, id or request, so
            // nothing loads until an id arrives.
            if (!string.IsNullOrEmpty(Element.AdUnitId))
            {
                var bannerAdView = new AdView(Context)
                {
                    AdSize = AdSize.SmartBanner,
                    AdUnitId = Element.AdUnitId
                };

                bannerAdView.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.WrapContent);

                var requestbuilder = new AdRequest.Builder();

                bannerAdView.LoadAd(requestbuilder.Build());

                return bannerAdView;
            }

            return new AdView(Context);
        }
    }
}
