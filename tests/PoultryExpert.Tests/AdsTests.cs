/*
 * Three tests check the ad area of the water calculator screen. The first has the live test server
 * answering. The second starts with a dead server and no network, so the no-internet dialog
 * appears, and its retry button is tapped before and after Phone.Online comes back. The third
 * makes only the app's server answer again. Each test restarts the app through App.Start and
 * reaches the screen by its main-menu tile.
 */
using Android;
using Android.Views;
using Xunit;

namespace PoultryExpert.Tests
{
    public class AdsTests
    {
        [Fact]
        public void ALoadedBannerIs120DpHighOnTheAdsBackground()
        {
            App.Start();
            App.Open("layWater", "WaterCalc");
            var ads = (ViewGroup)Phone.Find("Ads");
            // 360 pixels is the 120 dp of the test's name at the phone's fixed density of 3 pixels
            // a dp.
            Assert.Equal(360, ads.LayoutParameters.Height);
            Assert.Equal("adsbg", ads.Background.Name);
            Assert.IsType<Android.Gms.Ads.AdView>(Assert.Single(ads.Children));
        }

        [Fact]
        public void OfflineTheDialogShowsItsRetryFailsUntilOnlineAndThenItHides()
        {
            App.Start(server: App.DeadServer);
            Phone.Online = false;
            App.Open("layWater", "WaterCalc");
            // With no ad loaded the ads area is collapsed to 0 height.
            Assert.Equal(0, Phone.Find("Ads").LayoutParameters.Height);
            Assert.True(Phone.OpenDialog?.IsShowing);
            Assert.Equal("لا يوجد اتصال بالإنترنت.", App.Text("tvNoInternet"));

            App.Tap("btnRetry");
            Assert.True(Phone.OpenDialog?.IsShowing);
            Assert.Equal("فشلت إعادة المحاولة، لا يزال الاتصال بالإنترنت مقطوعاً.", App.Text("tvNoInternet"));

            Phone.Online = true;
            App.Tap("btnRetry");
            Assert.Null(Phone.OpenDialog);
            Assert.Equal(360, Phone.Find("Ads").LayoutParameters.Height);
        }

        [Fact]
        public void TheRetryHidesTheDialogOnceTheInternetIsBackThoughTheAdStillFails()
        {
            App.Start(server: App.DeadServer);
            Phone.Online = false;
            App.Open("layWater", "WaterCalc");
            Assert.True(Phone.OpenDialog?.IsShowing);

            // Phone.Online stays false here and only the app's server answers again, so the dialog
            // goes while the ad area stays at 0 height.
            System.Environment.SetEnvironmentVariable("POULTRY_EXPERT_SERVER", App.Server);
            App.Tap("btnRetry");
            Assert.Null(Phone.OpenDialog);
            Assert.Equal(0, Phone.Find("Ads").LayoutParameters.Height);
            // The retry leaves no connection to the test server open.
            Assert.Equal(0, App.OpenConnections());
        }
    }
}
