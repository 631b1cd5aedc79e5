/*
 * Tests for the poultry and egg price screens and for the update notification. Prices come from
 * the test server as rows ending in '#' with comma-separated fields; the first field picks the
 * trader's or area's name and the rest are the prices. A row with too few fields, or a dead
 * server, gives the same error text. The price files are set after App.Start, which clears Served,
 * and before the tile is tapped.
 */
using System;
using System.Globalization;
using Android;
using Xunit;

namespace PoultryExpert.Tests
{
    public class PricesTests
    {
        /// <summary>
        /// The page's date line is built in Egyptian Arabic, with the day name, then dd - month
        /// name - yyyy.
        /// </summary>
        static readonly string Today = DateTime.Now.ToString("dddd الموافق dd - MMMM - yyyy", new CultureInfo("ar-EG"));

        [Fact]
        public void PoultryPricesShowTheServedRowsWithTradersNamesAndTodaysDate()
        {
            App.Start();
            // Two rows, 165 and 171, each with two prices, appear after the header with their
            // names in front.
            App.Served["/peborsa.json"] = "165,82,78#171,83.5,79#";
            App.Open("layBorsa", "BorsaCalc");
            Assert.Equal(Today + " التاجر الأبيض الساسو رئيس الرابطة 82 78 فؤاد الزيني 83.5 79", App.Page("TableRows"));
            Assert.Equal(0, App.OpenConnections());

            App.Start();
            App.Served["/peborsa.json"] = "165,85,78#";
            App.Open("layBorsa", "BorsaCalc");
            // The row "165,85,78#" shows as 85 and 78 under its name.
            Assert.EndsWith("رئيس الرابطة 85 78", App.Page("TableRows"));
        }

        [Fact]
        public void EggPricesShowTheServedRowsWithAreaNames()
        {
            App.Start();
            App.Served["/peeggborsa.json"] = "194,118,120#201,119,122#";
            App.Open("layEggBorsa", "EggBorsaCalc");
            Assert.Equal(Today + " المنطقة شراء بيع البنا 118 120 الصالحية 119 122", App.Page("webvResults"));
            Assert.Equal(0, App.OpenConnections());
        }

        [Fact]
        public void ANewVersionPostsTheUpdateNotification()
        {
            // A served version of 2 is newer than the app, so a notice is posted; each
            // '#'-separated item of wn becomes a "- item." line.
            App.Start(penv: "{nv:2,wn:حاسبة تكلفة العلف#أسعار الأعلاف}");
            var notification = Assert.Single(Phone.Notifications);
            Assert.Equal(0, App.OpenConnections());
            Assert.Equal("خبير الدواجن", notification.ContentTitle);
            Assert.Equal(new[] { "ما الجديد في هذا الإصدار؟", "- حاسبة تكلفة العلف.", "- أسعار الأعلاف.", "اضغط رابط \"حدث الآن\" لمعرفة المزيد." }, notification.Lines);
            var (title, update) = Assert.Single(notification.Actions);
            Assert.Equal("حدث الآن", title);
            Assert.Equal("http://play.google.com/store/apps/details?id=org.ixvivel.PoultryExpert", update.Intent.Data.ToString());
        }

        [Fact]
        public void PricesTellOfAnErrorAndNoNoticeComesWhenTheServerFailsOrTheVersionIsTheSame()
        {
            const string error = "تعذر الحصول على الأسعار، تأكد من الاتصال بالإنترنت.";
            // The version file cannot be fetched from a dead server, so no notice comes even with
            // nv:2.
            App.Start(server: App.DeadServer, penv: "{nv:2,wn:x}");
            Assert.Empty(Phone.Notifications);
            App.Open("layBorsa", "BorsaCalc");
            Assert.Equal(error, App.Page("TableRows"));
            App.Start(server: App.DeadServer);
            App.Open("layEggBorsa", "EggBorsaCalc");
            Assert.Equal(error, App.Page("webvResults"));

            App.Start();
            // The default version file has nv:1, and no notice comes.
            Assert.Empty(Phone.Notifications);
            // A row with one price too few gives the error text.
            App.Served["/peborsa.json"] = "165,82#";
            App.Open("layBorsa", "BorsaCalc");
            Assert.Equal(error, App.Page("TableRows"));
            App.Start();
            App.Served["/peeggborsa.json"] = "194,118#";
            App.Open("layEggBorsa", "EggBorsaCalc");
            Assert.Equal(error, App.Page("webvResults"));
        }
    }
}
