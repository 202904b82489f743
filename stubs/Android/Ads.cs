// Stand-in for Google Mobile Ads (Android.Gms.Ads): a banner records the ad unit it asks for and
// draws no ad.
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Ads
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdView : Android.Views.View
    {
        /// <summary>The ad units that banners asked ads for, in order.</summary>
        public static List<string> Requests { get; } = new List<string>();

        public AdView(Context context) : base(context)
        {
        }

        public AdSize AdSize { get; set; }

        public string AdUnitId { get; set; }

        public void LoadAd(AdRequest request)
        {
            Requests.Add(AdUnitId);
        }
    }
}
