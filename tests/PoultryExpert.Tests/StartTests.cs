/*
 * Checks app start-up and the main menu's share and rate actions. App.Start with settle false
 * leaves the splash screen running so Back can be tried before Phone.Settle lets it finish. The
 * other tests start settled, tap a menu layout and inspect Phone.Intents in the order the intents
 * were raised.
 */
using System.IO;
using System.Linq;
using Android;
using Android.Content;
using Xunit;

namespace PoultryExpert.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashIgnoresBackThenEndsOnTheMainMenuWithItsFourteenTitles()
        {
            App.Start(settle: false);
            Phone.Back();
            string screen = null;
            // The current activity is read inside Phone.Invoke, on the UI thread.
            Phone.Invoke(() => screen = Phone.Current.GetType().Name);
            Assert.Equal("SplashScreen", screen);

            Assert.True(Phone.Settle());
            // Once settled, MainActivity must be the only activity left.
            Assert.Equal(new[] { "MainActivity" }, Phone.Activities.Select(a => a.GetType().Name));
            Assert.Equal("خبير الدواجن", App.Text("tvTitle"));
            string[] tiles = { "tvLaubBorsa", "tvEggBorsa", "tvWaterCons", "tvFeedCons", "tvVent", "tvTemp", "tvWeight",
                "tvLggiting", "tvFCR", "tvLiv", "tvNextV", "tvPfm", "tvRate", "tvShareUs" };
            var titles = tiles.Select(App.Text).ToList();
            // All fourteen tiles need non-empty text, and no two may share a title.
            Assert.Equal(14, titles.Distinct().Count(t => t.Length > 0));
            Assert.Equal("استهلاك المياه", App.Text("tvWaterCons"));
            Assert.Empty(Phone.Errors);
            // each screen's strings lookup gives its database connection back
            Assert.True(Directory.GetFiles("/proc/self/fd").Count(fd => new FileInfo(fd).LinkTarget?.EndsWith("pe_data.db3") == true) <= 1);
        }

        [Fact]
        public void ShareGivesAChooserWithTheAppsTextAndASecondTapWithinTwoSecondsNone()
        {
            App.Start();
            App.Tap("layShare");
            // The second tap comes at once, inside the two-second window, so only one chooser is
            // expected.
            App.Tap("layShare");

            var chooser = Assert.Single(Phone.Intents);
            Assert.Equal(Intent.ActionChooser, chooser.Action);
            Assert.Equal("مشاركة تطبيق خبير الدواجن", chooser.GetStringExtra(Intent.ExtraTitle));
            // The chooser carries the actual send intent in its ExtraIntent extra.
            var send = (Intent)chooser.Extras[Intent.ExtraIntent];
            Assert.Equal(Intent.ActionSend, send.Action);
            Assert.StartsWith("خبير الدواجن ، يمكنك تحميل التطبيق من هنا: https://play.google.com/store/apps/details?id=org.ixvivel.PoultryExpert",
                send.GetStringExtra(Intent.ExtraText));

            // with the icon, the image goes as an address that other apps can open
            Phone.Invoke(() => ((IxviVel.BaseActivity)Phone.Current).Share(true));
            var image = (Intent)Phone.Intents[1].Extras[Intent.ExtraIntent];
            // The icon is expected as a file-provider content address under the cache path.
            Assert.Equal("content://org.ixvivel.PoultryExpert.fileprovider/cache/app_icon.png", image.Extras[Intent.ExtraStream].ToString());
        }

        [Fact]
        public void RateFallsBackToTheStoresWebPageWithoutAStoreApp()
        {
            App.Start();
            App.Tap("layRating");

            var browse = Assert.Single(Phone.Intents);
            Assert.Equal(Intent.ActionView, browse.Action);
            // Without a store app on the test phone, the rate action falls back to a view intent
            // with the store's http page.
            Assert.Equal("http://play.google.com/store/apps/details?id=org.ixvivel.PoultryExpert", browse.Data.ToString());
        }
    }
}
