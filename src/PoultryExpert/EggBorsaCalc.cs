/*
 * Activity that shows a price table dated today. On creation it starts DisplayData without
 * awaiting it, applies margins taken from string resources, loads an animated image into each side
 * WebView and styles the headers. DisplayData first shows a "checking" message and downloads a
 * '#'-separated feed into the content field. It turns each record into an HTML table row and fills
 * a localized page template with the rows and the current date. An empty feed or any parse error
 * shows the error message instead.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using IxviVel.Helper;
using IxviVel.Helper.Data;

namespace IxviVel.PoultryExpert
{
    [Activity(Name = "org.ixvivel.PoultryExpert.EggBorsaCalc", Label = "@string/app_name", Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait , Icon = "@drawable/app_icon",  ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class EggBorsaCalc : BaseActivity
    {
        /// <summary>
        /// Holds the raw feed text set by GetDataAsync; an empty string marks a failed download.
        /// </summary>
        string content;
        public async Task GetDataAsync()
        {

            try
            {
                using var client = new System.Net.Http.HttpClient();
                // The whole body is read whatever the HTTP status. Any exception leaves content
                // empty, which DisplayData treats as an error.
                content = await (await client.GetAsync(Web.ServerUri("https://prices.example/peeggborsa.json"))).Content.ReadAsStringAsync();
               
            }
            catch (Exception)
            {
                content = "";
            }

        }
        protected override void OnCreate(Bundle savedInstanceState)
        {

            ShowStatusBar = true;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.egg_borsa_calc);
            // DisplayData is async void, so it runs up to its first await and returns. The rest of
            // OnCreate proceeds while the download is pending.
            DisplayData();
            EnterAnimation();
            ShowNote();
            Typeface droidKufiBold = Fonts.GetTypeface(this, Fonts.DroidKufiBold);
            TextView header_value = FindViewById<TextView>(Resource.Id.header_value);
            header_value.Typeface = droidKufiBold;
            header_value.Text = GetStringValue("egg_borsa_title");
            WebView webvResults = FindViewById<WebView>(Resource.Id.webvResults);
            ViewGroup.MarginLayoutParams resultsLayout = (ViewGroup.MarginLayoutParams)webvResults.LayoutParameters;
            float bottom = 0;
            float top = 0;
            // Margins are stored as dimension strings. Stripping the "dip" suffix leaves the
            // number, so "12dip" becomes 12, and a parse failure leaves 0.
            float.TryParse(GetText(Resource.String.egg_borsa_margin_bottom).Replace("dip", ""), out bottom);
            float.TryParse(GetText(Resource.String.egg_borsa_margin_top).Replace("dip", ""), out top);
            int bottomInPixels = (int)Layout.DpToPixels(bottom, this);
            int topInPixels = (int)Layout.DpToPixels(top, this);

            resultsLayout.BottomMargin = bottomInPixels;
            resultsLayout.TopMargin = topInPixels;
            webvResults.LayoutParameters = resultsLayout;
            webvResults.RequestLayout();

            WebView webvResultsLeft = FindViewById<WebView>(Resource.Id.webvResultsLeft);
            WebView webvResultsRight = FindViewById<WebView>(Resource.Id.webvResultsRight);


            // Both side views load the same animation at 65 px wide, and the left one is mirrored.
            Layout.SetImageToWebViewAsync(this, webvResultsLeft, "egg_borsa_ani", true, true, 65);
            Layout.SetImageToWebViewAsync(this, webvResultsRight, "egg_borsa_ani", false, true, 65);


            TextView notes_header = FindViewById<TextView>(Resource.Id.notes_header);
            notes_header.Typeface = droidKufiBold;
            notes_header.Text = GetStringValue("notes");

            TextView results_header = FindViewById<TextView>(Resource.Id.results_header);
            results_header.Typeface = droidKufiBold;
            results_header.Text = GetStringValue("egg_prices");

        }
        async void DisplayData()
        {

            WebView webvResults = FindViewById<WebView>(Resource.Id.webvResults);

            webvResults.Settings.JavaScriptEnabled = true;

            // A placeholder message is shown first and replaced once the download finishes or
            // fails.
            string html = GetStringValue("checking_new_prices");
            Layout.ClearWebView(webvResults, html);


            html = GetStringValue("get_data_error");

            string ind = "";
            string buy = "";
            string sale = "";
            await GetDataAsync();
            try
            {

                if (!string.IsNullOrWhiteSpace(content))
                {
                    string tbl = "";
                    // Records end with '#', and the last split piece is skipped. For example,
                    // "A,5,6#B,7,8#" splits into three pieces and yields two rows. Each record
                    // needs at least three comma-separated fields, or the index error sends the
                    // whole page to the error message.
                    for (int i = 0; i < (content.Split('#').Length) - 1; i++)
                    {
                        string egg_price = content.Split('#')[i];
                        ind = egg_price.Split(',')[0];
                        buy = egg_price.Split(',')[1];
                        sale = egg_price.Split(',')[2];

                        // Numeric codes in the first field are swapped for fixed display names
                        // before encoding.
                        ind = ind.Replace("194", "البنا").Replace("196", "الصحراوي").Replace("197", "الزراعي").Replace("198", "رشاد حمزة").Replace("199", "قويسنا").Replace("201", "الصالحية");
                        // Each field is unescaped and then HTML-encoded, so characters such as <
                        // appear as text in the cell rather than as markup.
                        string tdInd = "<td>" + System.Net.WebUtility.HtmlEncode(Regex.Unescape(ind)) + "</td>";
                        string tdbuy = "<td>" + System.Net.WebUtility.HtmlEncode(Regex.Unescape(buy)) + "</td>";
                        string tdsale = "<td>" + System.Net.WebUtility.HtmlEncode(Regex.Unescape(sale)) + "</td>";
                        string tr = "<tr id=\"tr" + i + "\" >" + tdInd + tdbuy + tdsale + "</tr>";
                        // Odd-indexed rows get a shaded background, giving alternating stripes
                        // that start from the second row.
                        if (i % 2 != 0)
                        {
                            tr = "<tr id=\"tr" + i + "\" style=\"background-color:#ffee5d;\">" + tdInd + tdbuy + tdsale + "</tr>";
                        }

                        tbl += tr;
                    }

                    html = GetStringValue("egg_borsa_table");
                    html = Regex.Unescape(html);
                    html = html.Replace("{data}", tbl);
                    // The {today} placeholder gets a date in the Arabic (Egypt) culture when the
                    // user language is Arabic, and in US English otherwise.
                    if (UserLanguage == Language.Arabic)
                    {
                        html = html.Replace("{today}", DateTime.Now.ToString("dddd الموافق dd - MMMM - yyyy", new CultureInfo("ar-EG")));
                    }
                    else
                    {
                        html = html.Replace("{today}", DateTime.Now.ToString("dddd, dd - MMMM - yyyy", new CultureInfo("en-US")));
                    }
                }
                else
                    html = GetStringValue("get_data_error");


            }
            catch (Exception )
            {

                html = GetStringValue("get_data_error"); 
            }
            Layout.ClearWebView(webvResults, html);
        }
        void ShowNote()
        {
            WebView webvNote = FindViewById<WebView>(Resource.Id.webvNoteegg_borsa);
            string text = GetStringValue("borsa_country_note");

            webvNote.LoadDataWithBaseURL(null, text, "text/html; charset=utf-8", "utf-8", null);
            webvNote.SetBackgroundColor(Color.Transparent);
            webvNote.SetOnLongClickListener(new Web.WebviewLongTapProtector()); // == DISABLED == //
            webvNote.LongClickable = false;
        }
    }
}
