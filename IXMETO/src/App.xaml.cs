/*
 * Builds the app's start screen and keeps shared state that other pages reach through the
 * application object. On start it clears the log and shows a splash page inside a black-barred
 * navigation stack. getSport hands out one cached Sport object per operator and league name, and
 * creates it on first request. The account type comes from an override setting when one is
 * present, and otherwise from whether the premium upgrade is owned.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace IXMETO {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Xamarin.Forms.Application {
        public const string Title = "IXMETO";

        /// <summary>
        /// Maps each operator to the sports created for it. getSport adds at most one entry per
        /// league name to each list, and nothing shown removes entries.
        /// </summary>
        Dictionary<string, List<Sport>> fantasyOperators = new Dictionary<string, List<Sport>> ();

        /// <summary>
        /// One instance answers the account type and subscription checks and is also handed out by
        /// GetInAppProducts.
        /// </summary>
        InAppProducts inAppProducts = new InAppProducts ();

        public App () {         
            InitializeComponent ();
            RegisterDependencyTypesForUWP ();
        }

        protected override void OnStart () {
            // Deleting the log before the first write means each start begins with a fresh log.
            Utils.DeleteLog ();
            Utils.WriteLog ("App.OnStart");
            MainPage = new NavigationPage (new Splash ()) {
                BarBackgroundColor = Color.Black
            };

        }

        protected override void OnSleep () {
            Utils.WriteLog ("App.OnSleep");
        }

        protected override void OnResume () {
            Utils.WriteLog ("App.OnResume");
        }

        public Sport getSport (string fantasyOperator, string leagueName) {

            List<Sport> sports;
            // An unknown operator gets an empty list registered here even when the league turns
            // out to be unrecognised and null is returned.
            if (!fantasyOperators.TryGetValue (fantasyOperator, out sports)) {
                sports = new List<Sport> ();
                fantasyOperators.Add (fantasyOperator, sports);
            }

            Sport sport = sports.Find (delegate (Sport s) {
                // string.Equals is ordinal and case-sensitive, so "nfl" misses a cached "NFL" and
                // also matches no case below.
                return s.leagueName.Equals (leagueName);
            });
            if (sport != null) {
                return sport;
            }
            // For example, the first call with ("X", "CBB") creates a Basketball and caches it,
            // and a second call with the same arguments returns that same object.
            switch (leagueName) {
                case "NFL":
                case "CFL":
                case "CFB":
                    sport = new Football (fantasyOperator, leagueName);
                    sports.Add (sport);
                    return sport;

                case "TBT":
                case "EL":
                case "CBB":
                case "WNBA":
                case "NBA":
                    sport = new Basketball (fantasyOperator, leagueName);
                    sports.Add (sport);
                    return sport;

                case "KBO":
                case "MLB":
                    sport = new Baseball (fantasyOperator, leagueName);
                    sports.Add (sport);
                    return sport;

                case "NHL":
                    sport = new Hockey (fantasyOperator, leagueName);
                    sports.Add (sport);
                    return sport;

                case "AUSFL":
                case "BUN":
                case "UCL":
                case "EPL":
                case "SOC":
                    sport = new Soccer (fantasyOperator, leagueName);
                    sports.Add (sport);
                    return sport;

                case "UFC":
                case "PGA":
                case "MMA":
                case "NAS":
                case "NASCAR":
                case "TEN":
                case "TENNIS":
                case "GOLF":
                    sport = new SinglePlayer (fantasyOperator, leagueName);
                    sports.Add (sport);
                    return sport;

                case "RL":
                case "COD":
                case "CSGO":
                case "LOL":
                    sport = new ESports (fantasyOperator, leagueName);
                    sports.Add (sport);
                    return sport;
            }
            // Unrecognised league names are not cached, so callers must handle null.
            return null;
        }

        internal AccountType getAccountType () {
            // A non-empty override wins over purchase state. Enum.Parse throws if the text is not
            // an AccountType member name.
            if (!String.IsNullOrEmpty (Settings.account_type_override)) {
                Utils.WriteLog ("Init.getAccountType: ato is " + Settings.account_type_override);
                return (AccountType) Enum.Parse (typeof (AccountType), Settings.account_type_override);
            }

            return inAppProducts.IsPremiumUpgradeOwned ()
                        ? AccountType.Premium : AccountType.Basic;
        }

        internal Boolean HasActiveSubscription (String league) {
            return inAppProducts.IsSubscriptionOwned (league);
        }

        internal InAppProducts GetInAppProducts () {
            return inAppProducts;
        }

        public void RegisterDependencyTypesForUWP () {
        }
    }
}
