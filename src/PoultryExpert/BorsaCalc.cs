/*
 * Shows a poultry price table fetched over HTTP on a portrait screen. OnCreate starts DisplayData
 * without waiting for it. DisplayData shows a placeholder and awaits GetDataAsync, which leaves
 * the response body in the content field, or an empty string on failure. It then parses
 * '#'-separated records of comma-separated fields into HTML rows and fills the {data} and {today}
 * placeholders of the borsa_table template. Every failure path ends with the get_data_error text
 * in the table view. Meanwhile OnCreate styles the titles, sets the table margins from
 * dimension-string resources, starts the side animations and loads a static note through ShowNote.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using static IxviVel.Helper.Web;
using System.Net.Http;
using IxviVel.Helper;
using System.Threading.Tasks;

namespace IxviVel.PoultryExpert
{
    [Activity(Label = "@string/app_name", Icon = "@drawable/app_icon", Theme = "@style/AppTheme",
        Name = "org.ixvivel.PoultryExpert.BorsaCalc", ConfigurationChanges = 
        ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class BorsaCalc : BaseActivity
    {
        /// <summary>
        /// Response body from the last GetDataAsync call, or an empty string after a failed
        /// request; DisplayData reads it only after awaiting that call.
        /// </summary>
        string content;
        public async Task GetDataAsync()
        {
            try
            {               
                string uri = "https://poultry-prices.example/peborsa.json";

                // The using declarations dispose the client and the response at the end of the try
                // block, after the body has been read into content.
                using var httpClient = new HttpClient();
                // The address passes through ServerUri before the GET is sent.
                using var response = await httpClient.GetAsync(ServerUri(uri));
                content = await response.Content.ReadAsStringAsync();
            }
            catch (System.Exception ex)
            {
                // An empty string makes DisplayData keep its error text, because it builds the
                // table only for non-blank content.
                content = "";
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            ShowStatusBar = true;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.BorsaActivity);                    

            // DisplayData is async void and is not awaited, so the rest of OnCreate runs while the
            // request is pending; only the placeholder is shown before its first await.
            DisplayData();

            EnterAnimation();   
            ShowNote();

            Android.Graphics.Typeface titleFont = Fonts.GetTypeface(this, Fonts.DroidKufiBold);
            TextView lblTitle = FindViewById<TextView>(Resource.Id.titleLbl);
            lblTitle.Typeface = titleFont;
            lblTitle.Text = GetStringValue("borsa_title");

            View tableRows = FindViewById<WebView>(Resource.Id.TableRows);
            ViewGroup.MarginLayoutParams mlp = (ViewGroup.MarginLayoutParams) tableRows.LayoutParameters;
            float tableBottomMargin_dpi;
            // The resource holds a string such as "-8dip". The unit suffix is stripped before
            // parsing, and a failed parse leaves the margin at 0.
            Single.TryParse(GetText(Resource.String.tableBottomMargin_dpi).Replace("dip", ""),
                out tableBottomMargin_dpi);
            float tableTopMargin_dpi;
            Single.TryParse(GetText(Resource.String.tableTopMargin_dpi).Replace("dip", ""),
                out tableTopMargin_dpi);
            // The cast truncates toward zero, so a converted value of -10.5 becomes -10.
            int tableBottomMargin_px = (int)Layout.DpToPixels(tableBottomMargin_dpi, this);
            int tableTopMargin_px = (int)Layout.DpToPixels(tableTopMargin_dpi, this);
            mlp.BottomMargin = tableBottomMargin_px; //can be negative to upscale
            mlp.TopMargin = tableTopMargin_px; //can be negative to upscale
            // Assigning LayoutParameters back and then requesting layout makes the new margins
            // take effect.
            tableRows.LayoutParameters = mlp;
            tableRows.RequestLayout();

            WebView aniRed_right = FindViewById<WebView>(Resource.Id.aniRed_right);
            WebView aniRed_left = FindViewById<WebView>(Resource.Id.aniRed_left);
            // Both side views get the same animation and differ only in the first boolean flag.
            Layout.SetImageToWebViewAsync(this, aniRed_right, "borsa_ani", false, true, 65); 
            Layout.SetImageToWebViewAsync(this, aniRed_left, "borsa_ani", true, true, 65);

            TextView notes_label = FindViewById<TextView>(Resource.Id.notes_label);
            notes_label.Typeface = titleFont;
            notes_label.Text = GetStringValue("notes");

            TextView numbers_label = FindViewById<TextView>(Resource.Id.numbers_label);
            numbers_label.Typeface = titleFont;
            numbers_label.Text = GetStringValue("poultry_prices");
        }

        async void DisplayData()
        {
            WebView webvResults = FindViewById<WebView>(Resource.Id.TableRows);
            webvResults.Settings.JavaScriptEnabled = true;

            // The placeholder is shown before the await, so it stays visible while the request
            // runs.
            string html = GetStringValue("checking_new_prices");
            Layout.ClearWebView(webvResults, html);            

            // html starts as the error text, so blank content or an exception leaves the error
            // message as the final page.
            html = GetStringValue("get_data_error");
            string Country, White_p, Yaller_p;
            Country = "";
            White_p = "";
            Yaller_p = "";

            await GetDataAsync();

            try
            {
                if (!String.IsNullOrWhiteSpace(content))
                {
                    string rows = "";
                    // The last '#'-separated piece is skipped, so each record must end with '#'.
                    // For example "A,1,2#B,3,4#" splits into three pieces and yields two rows,
                    // while text with no '#' yields an empty table.
                    for (int i = 0; i < content.Split("#").Length - 1; i++)
                    {
                        string line = content.Split("#")[i];

                        // Each record needs at least three comma fields. A shorter record throws
                        // IndexOutOfRangeException, which the catch turns into the error page;
                        // extra fields are ignored.
                        Country = line.Split(",")[0];
                        // Known numeric codes in the first field are swapped for fixed display
                        // labels by substring replacement, applied in this order.
                        Country = Country.Replace("165", "رئيس الرابطة");
                        Country = Country.Replace("166", "سالم العطار");
                        Country = Country.Replace("167", "خالد المنشاوي");
                        Country = Country.Replace("168", "ياسر البنا");
                        Country = Country.Replace("169", "عبدالرحيم");
                        Country = Country.Replace("170", "حسن الدباغ");
                        Country = Country.Replace("171", "فؤاد الزيني");
                        
                        White_p = line.Split(",")[1];
                        Yaller_p = line.Split(",")[2];
                      

                        string td_Country = "<td>" + EncodeCell(Country) + "</td>";
                        string td_White_p = "<td>" + EncodeCell(White_p) + "</td>";
                        string td_Yaller_p = "<td>" + EncodeCell(Yaller_p) + "</td>";                       

                        // Each row gets an id of the form tr0, tr1 and so on from its index.
                        string d_tr = "<tr id=\"tr" + i + "\" >" +td_Country +  td_White_p + td_Yaller_p +  "</tr>";
                        // Odd indexes, which are the second, fourth and later rows, get the yellow
                        // background, giving alternating stripes.
                        if (i % 2 != 0)
                        {
                            d_tr = "<tr id=\"tr" + i + "\" style=\"background-color:#ffee5d;\">" + td_Country + td_White_p + td_Yaller_p +  "</tr>";
                        }
                        rows += d_tr;
                    }

                    // The template is unescaped before the rows go in, so the already encoded cell
                    // text is not unescaped a second time.
                    html = System.Text.RegularExpressions.Regex.Unescape(GetStringValue("borsa_table"));
                    html = html.Replace("{data}", rows);

                    if (UserLanguage == Language.Arabic)
                    {
                        // The Arabic path formats with the ar-EG culture, so day and month names
                        // come out in Arabic; the literal text inside the pattern is kept as
                        // written.
                        System.Globalization.CultureInfo arCulture = new System.Globalization.CultureInfo("ar-EG");
                        var t = System.DateTime.Now.ToString("dddd الموافق dd - MMMM - yyyy", arCulture);
                        html = html.Replace("{today}", t);
                    }
                    else
                    {                        
                       html = html.Replace("{today}", System.DateTime.Now.ToString("dddd, dd - MMMM - yyyy",
                         new System.Globalization.CultureInfo("en-US")));
                    }
                } 
            }
            catch (System.Exception ex)
            {
                html = GetStringValue("get_data_error");
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }

            // Runs on every path and replaces the placeholder with either the table or the error
            // text.
            Layout.ClearWebView(webvResults, html); 
        }

        /// <summary>
        /// Turns backslash escapes in a field into characters, then HTML-encodes the result so the
        /// field shows as text in its cell. An invalid escape makes Regex.Unescape throw, and
        /// DisplayData's catch handles it.
        /// </summary>
        private static string EncodeCell(string value)
        {
            return System.Net.WebUtility.HtmlEncode(System.Text.RegularExpressions.Regex.Unescape(value));
        }

        private void ShowNote()
        {
            // The note goes into the webvResults view, while the price table uses TableRows.
            WebView webvNote = FindViewById<WebView>(Resource.Id.webvResults);
            string html = GetStringValue("borsa_country_note");
            webvNote.LoadDataWithBaseURL(null, html, "text/html; charset=utf-8", "utf-8", null);
            webvNote.SetBackgroundColor(Color.Transparent);

            // Long presses are routed to WebviewLongTapProtector, and long-click is also disabled
            // on the view.
            webvNote.SetOnLongClickListener(new WebviewLongTapProtector());
            webvNote.LongClickable = false;
        }
    }   
}
