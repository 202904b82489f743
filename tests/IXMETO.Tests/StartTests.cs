/*
 * Checks the first start of the app and the platform services it relies on. A Basic account opens
 * on Select Fantasy Site with the release notice, which is shown only once. Banner ads ask for
 * each shown page's ad unit, and the INativeEnv service gives the storage folders and shows the
 * message and confirm dialogs. The notice's once-only rule is kept in Settings.txt, which the
 * second Start reloads.
 */
using System.IO;
using System.Linq;
using Android.App;
using Android.Gms.Ads;
using Xamarin.Forms;
using Xunit;

namespace IXMETO.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void StartOpensTheSiteChoiceOnABasicAccountAndShowsTheNoticeOnce()
        {
            Start();

            Assert.Equal(AccountType.Basic, Utils.GetApp().getAccountType());
            Assert.Equal("Select Fantasy Site", Current.Title);
            Assert.Equal(new[] { "DraftKings", "FanDuel", "Account", "Settings", "Help", "OK" }, Items);
            Assert.Equal("IXMETO", Dialog.Title);
            Assert.StartsWith("Updates in this release", Dialog.Message);
            Assert.Equal(new[] { "OK" }, Dialog.Buttons.Select(b => b.Text));
            Click("OK");
            // OK closes the notice, and no other dialog follows it.
            Assert.Null(Dialog);
            // The shown notice is recorded here, so the second Start, which reloads the settings,
            // shows no dialog.
            Assert.Contains("BulletinBoardNotice=1", File.ReadAllLines(Path.Combine(Utils.GetDataFolder(false), "Settings.txt")));

            Start();
            Assert.Equal("Select Fantasy Site", Current.Title);
            Assert.Null(Dialog);
        }

        [Fact]
        public void TheBannerOfAShownPageAsksForItsAdUnit()
        {
            Start();

            // The first page's banner asks for its own ad unit as soon as it is shown.
            Assert.Equal(Settings.SelectOperatorAd, AdView.Requests.Last());
            int asked = AdView.Requests.Count;
            Click("OK");
            Tap("Settings");
            Assert.Equal("Settings", Current.Title);
            // Opening Settings adds exactly one request, for that page's unit.
            Assert.Equal(asked + 1, AdView.Requests.Count);
            Assert.Equal(Settings.SettingsAd, AdView.Requests.Last());

            // An ad unit given after the banner was made is asked for too.
            ((AdMobView)Current.FindByName("Ad")).AdUnitId = Settings.AccountAd + "-later";
            Assert.Equal(Settings.AccountAd + "-later", AdView.Requests.Last());
        }

        [Fact]
        public void TheNativeEnvKeepsDataOnTheStorageRootAndAnswersDialogs()
        {
            Start();
            Click("OK");
            INativeEnv env = DependencyService.Get<INativeEnv>();

            // The data folder lies under the per-test storage root set through ANDROID_STORAGE and
            // ends in the given suffix; the download folder is the root's Download folder plus the
            // suffix.
            Assert.StartsWith(Path.GetFullPath(Storage), env.GetApplicationDataFolder("/IXMETO"));
            Assert.EndsWith("/IXMETO", env.GetApplicationDataFolder("/IXMETO"));
            Assert.Equal(Path.Combine(Path.GetFullPath(Storage), "Download") + "/IXMETO", env.GetApplicationDownloadFolder("/IXMETO"));

            bool rated = false;
            // The <b> tags are dropped from the title and <br/> becomes a newline, so the dialog
            // shows plain text.
            env.ShowMessage("<b>Saved</b>", "Done.<br/>Upload it", "http://localhost:8765/guide", new Rating(false, () => rated = true));
            Assert.Equal("Saved", Dialog.Title);
            Assert.Equal("Done.\nUpload it", Dialog.Message);
            Assert.Equal(new[] { "RATE", "SHOW ME", "OK" }, Dialog.Buttons.Select(b => b.Text));
            Click("SHOW ME");
            Assert.Equal("http://localhost:8765/guide", Activity.StartedUris.Last());
            // A Rating made with false offers RATE, and clicking RATE runs its action.
            env.ShowMessage("Saved", "Done.", "http://localhost:8765/guide", new Rating(false, () => rated = true));
            Click("RATE");
            Assert.True(rated);
            // With true, RATE is left out of the buttons.
            env.ShowMessage("Saved", "Done.", "http://localhost:8765/guide", new Rating(true, () => { }));
            Assert.Equal(new[] { "SHOW ME", "OK" }, Dialog.Buttons.Select(b => b.Text));
            Click("OK");

            string answer = null;
            // CANCEL calls OnCancel and OK calls OnOk; the same callback object serves both
            // confirmations.
            var callback = new ConfirmCallback { OnOk = () => answer = "ok", OnCancel = () => answer = "cancel" };
            env.ConfirmMessage("IXMETO", "Sure?", callback);
            Click("CANCEL");
            Assert.Equal("cancel", answer);
            env.ConfirmMessage("IXMETO", "Sure?", callback);
            Click("OK");
            Assert.Equal("ok", answer);
        }
    }
}
