/*
 * Drives the calculator and info screens through the App and Phone test helpers. It then checks
 * either the HTML a WebView holds or the intents that following a link raises. Each test starts
 * the app, opens a screen by its layout and activity name, and reads WebView Data, page text or
 * Phone.Intents. Phone.Intents grows in the order the links were followed. The last test starts
 * two script evaluations together and checks that each result keeps its own unescaping choice.
 */
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Webkit;
using Xunit;

namespace PoultryExpert.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void StandardWeightsShowADayARowWithMaleFemaleAndAsHatchedWeights()
        {
            App.Start();
            App.Open("layWeight", "WeightCalc");
            string page = ((WebView)Phone.Find("TableRows")).Data;
            // Group 0 is the whole match and group 1 the tr id, so Skip(2) leaves the four cell
            // numbers, for example "1 42 42 42" for the first row.
            var rows = Regex.Matches(page, "<tr id=\"tr(\\d+)\"[^>]*><td>(\\d+)</td><td>(\\d+)</td><td>(\\d+)</td><td>(\\d+)</td></tr>");
            // One row per day is expected, so 64 rows run from day 1 to day 64.
            Assert.Equal(64, rows.Count);
            Assert.Equal("1 42 42 42", string.Join(" ", rows[0].Groups.Values.Skip(2)));
            Assert.Equal("64 5148 4370 4759", string.Join(" ", rows[63].Groups.Values.Skip(2)));
            // The row-selection script must be embedded in the same page as the table.
            Assert.Contains("function selectRow(", page);
        }

        [Fact]
        public void LightingShowsTheFourProgramsNotesAndBenefits()
        {
            App.Start();
            App.Open("layLighting", "LightingCalc");
            string[] tables = ((WebView)Phone.Find("TableRows")).Data.Split("</table>");
            // The page is split at each closing table tag, and each chunk's td count is halved,
            // which counts two cells per row: 16 cells give 8 rows.
            Assert.Equal(new[] { 8, 8, 11, 13 }, tables.Take(4).Select(t => Regex.Matches(t, "<td>").Count / 2));
            Assert.Contains("يوم واحد قبل الذبح", tables[3]);
            // Notes and benefits are expected in two separate WebViews rather than the table page.
            Assert.Equal("غير ساعات الإظلام تدريجياً.", App.Page("webvResults"));
            Assert.Equal("يقلل النفوق ومشاكل الأرجل ويحسن معامل التحويل.", App.Page("webvResults1"));
        }

        [Fact]
        public void NextVersionLinksShowWhyAdsOpenFacebookInTheBrowserAndWriteAMail()
        {
            App.Start();
            App.Open("layNextVersion", "NextVersion");
            string whatsNew = App.Page("webvResults");

            // An fb: link is expected to become a view intent carrying an https web address.
            Phone.Link("webvResults", "fb://poultryexpertapp");
            var browse = Assert.Single(Phone.Intents);
            Assert.Equal(Intent.ActionView, browse.Action);
            Assert.Equal("https://www.facebook.com/100000000000000", browse.Data.ToString());

            Phone.Link("webvResults", "mailto:info@ixvivel.org?subject=Poultry%20Expert&body=My%20suggestion%3A%20");
            // Intents accumulate, so index 1 belongs to the second link.
            var mail = Phone.Intents[1];
            Assert.Equal(Intent.ActionSend, mail.Action);
            // The mailto query is percent-decoded into subject and body extras, and the recipient
            // goes into ExtraEmail as an array.
            Assert.Equal(new[] { "info@ixvivel.org" }, (string[])mail.Extras[Intent.ExtraEmail]);
            Assert.Equal("Poultry Expert", mail.GetStringExtra(Intent.ExtraSubject));
            Assert.Equal("My suggestion: ", mail.GetStringExtra(Intent.ExtraText));
            // Following a mail link leaves the page content as it was.
            Assert.Equal(whatsNew, App.Page("webvResults"));

            Phone.Link("webvResults", "mailto:info@ixvivel.org?cc=sales@ixvivel.org");
            // A cc query parameter ends up in ExtraCc as a one-item array.
            Assert.Equal(new[] { "sales@ixvivel.org" }, (string[])Phone.Intents[2].Extras[Intent.ExtraCc]);

            Phone.Link("webvResults", "info://why_ads");
            // An info: link replaces the page text instead of raising an intent.
            Assert.Equal("الإعلانات تبقي التطبيق مجانياً.", App.Page("webvResults"));
        }

        [Fact]
        public async Task OverlappingScriptsEachKeepTheirOwnUnescaping()
        {
            App.Start();
            App.Open("layNextVersion", "NextVersion");
            var webView = (WebView)Phone.Find("webvResults");
            Task<string> unescaped = null, raw = null;
            // Both evaluations start inside one UI-thread call, so the second begins before the
            // first result arrives.
            Phone.Invoke(() =>
            {
                unescaped = IxviVel.Helper.Web.JavaScript.EvaluateJavascript(Phone.Current, webView, "document.body.innerHTML", true);
                raw = IxviVel.Helper.Web.JavaScript.EvaluateJavascript(Phone.Current, webView, "document.body.innerHTML");
            });
            // With the true flag the result should be the markup with quotes removed; without it,
            // the JSON-encoded string.
            Assert.Equal(webView.Data.Replace("\"", ""), await unescaped);
            Assert.Equal(JsonSerializer.Serialize(webView.Data), await raw);
        }
    }
}
