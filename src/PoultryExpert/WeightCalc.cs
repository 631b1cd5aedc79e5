/*
 * Shows a table of standard weights by day for the male, female and as_hatched series. OnCreate
 * fills three 64-entry arrays, then DisplayData turns each index into a clickable, striped row and
 * fills the weights_table template. The rest of OnCreate sets the title, applies table margins
 * from dimension-string resources, loads the about and disclaimer sections and starts the side
 * animations.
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
using IxviVel.Helper;

namespace IxviVel.PoultryExpert
{
    [Activity(Label = "@string/app_name", Icon = "@drawable/app_icon", Theme = "@style/AppTheme",
        Name = "org.ixvivel.PoultryExpert.WeightCalc", ConfigurationChanges = 
        ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class WeightCalc : BaseActivity
    {
        /// <summary>
        /// Parallel arrays indexed by day minus one, holding 64 values each. DisplayData loops over
        /// the male array, so the other two must be at least as long.
        /// </summary>
        private int[] standard_weights_as_hatched;
        private int[] standard_weights_female;
        private int[] standard_weights_male;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            ShowStatusBar = true;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.WeightActivity);            

            // The arrays must be filled before DisplayData runs below, because it reads all three.
            standard_weights_as_hatched = new int[] {42, 63, 74, 90, 109, 134, 163, 193, 228, 269, 313, 362, 414, 469, 528, 
                589, 654, 722, 792, 865, 941, 1018, 1098, 1180, 1264, 1349, 1436, 1525, 1615, 1706, 1798, 
                1892, 1986, 2081, 2177, 2273, 2369, 2466, 2563, 2661, 2758, 2855, 2952, 3049, 3145, 3240, 
                3335, 3430, 3524, 3617, 3707, 3797, 3885, 3973, 4059, 4144, 4227, 4309, 4389, 4466, 4542, 
                4616, 4688, 4759};

            standard_weights_male = new int[] {42, 63, 74, 90, 110, 135, 164, 194, 230, 271, 316, 365, 418, 474, 534, 
                597, 664, 733, 806, 882, 960, 1042, 1125, 1212, 1300, 1391, 1484, 1579, 1675, 1774, 1874, 1975, 2078, 
                2182, 2286, 2392, 2499, 2606, 2714, 2822, 2930, 3038, 3147, 3255, 3363, 3470, 3577, 3682, 3787, 3891,
                3994, 4095, 4195, 4293, 4389, 4484, 4576, 4666, 4753, 4838, 4920, 4999, 5075, 5148};

            standard_weights_female = new int[] {42, 63, 74, 89, 108, 133, 162, 191, 227, 267, 310, 358, 409, 464, 521, 582,
                645, 711, 779, 849, 921, 995, 1071, 1148, 1227, 1307, 1389, 1471, 1554, 1638, 1723, 1808, 1894, 1980, 2067,
                2153, 2240, 2327, 2413, 2500, 2586, 2672, 2757, 2843, 2927, 3011, 3094, 3177, 3260, 3342, 3421, 3498, 3576,
                3652, 3728, 3804, 3878, 3952, 4024, 4094, 4164, 4233, 4302, 4370};

            // Must follow the array set-up above.
            DisplayData();

            EnterAnimation();
            Android.Graphics.Typeface titleFont = Fonts.GetTypeface(this, Fonts.DroidKufiBold);
            TextView TitleLbl = FindViewById<TextView>(Resource.Id.titleLbl);
            TitleLbl.Typeface = titleFont;
            TitleLbl.Text = GetStringValue("weight_title");

            View tableRows = FindViewById<WebView>(Resource.Id.TableRows);
            ViewGroup.MarginLayoutParams mlp = (ViewGroup.MarginLayoutParams) tableRows.LayoutParameters;
            // The margin resource is parsed after stripping "dip"; a failed parse leaves 0, and
            // the truncated pixel values replace the margins from the layout.
            float tableBottomMargin_dpi;
            Single.TryParse(GetText(Resource.String.tableBottomMargin_dpi).Replace("dip", ""),
                out tableBottomMargin_dpi);
            float tableTopMargin_dpi;
            Single.TryParse(GetText(Resource.String.tableTopMargin_dpi).Replace("dip", ""),
                out tableTopMargin_dpi);
            int tableBottomMargin_px = (int)Layout.DpToPixels(tableBottomMargin_dpi, this);
            int tableTopMargin_px = (int)Layout.DpToPixels(tableTopMargin_dpi, this);
            mlp.BottomMargin = tableBottomMargin_px; //can be negative to upscale
            mlp.TopMargin = tableTopMargin_px; //can be negative to upscale
            tableRows.LayoutParameters = mlp;
            tableRows.RequestLayout();

            ShowAbout("about_standard_weights");
            ShowDisclaimer();                        

            WebView aniRed_right = FindViewById<WebView>(Resource.Id.aniRed_right);
            WebView aniRed_left = FindViewById<WebView>(Resource.Id.aniRed_left);
            // Both side views get the same animation and differ only in the first boolean flag.
            Layout.SetImageToWebViewAsync(this, aniRed_right, "weight_ani", true, true, 71);
            Layout.SetImageToWebViewAsync(this, aniRed_left, "weight_ani", false, true, 71);

            TextView about_titleLbl = FindViewById<TextView>(Resource.Id.about_titleLbl);
            TextView print_titleLbl = FindViewById<TextView>(Resource.Id.print_titleLbl);
            TextView disclaimer_titleLbl = FindViewById<TextView>(Resource.Id.disclaimer_titleLbl);
            about_titleLbl.Typeface = titleFont;
            print_titleLbl.Typeface = titleFont;
            disclaimer_titleLbl.Typeface = titleFont;
            about_titleLbl.Text = GetStringValue("about_title");
            print_titleLbl.Text = GetStringValue("show_data");
            disclaimer_titleLbl.Text = GetStringValue("disclaimer_title");
        }

        void DisplayData()
        {
            WebView webvResults = FindViewById<WebView>(Resource.Id.TableRows);
            // JavaScript is enabled because each row carries an onclick handler.
            webvResults.Settings.JavaScriptEnabled = true;

            string html = GetStringValue("weights_table");
            string rows = "";
            // For example, i = 0 gives day 1 with 42 in every column, and i = 63 gives day 64 with
            // 5148, 4370 and 4759.
            for (int i = 0; i < standard_weights_male.Length; i++)
            {
                // The day column is 1-based, while the row id and the array index are 0-based.
                string td_day = "<td>" + (i + 1) + "</td>";
                string td_male = "<td>" + standard_weights_male[i] + "</td>";
                string td_female = "<td>" + standard_weights_female[i] + "</td>";
                string td_hatch = "<td>" + standard_weights_as_hatched[i] + "</td>";

                // The onclick handler passes the row index and the last index, 63 for 64 rows, to
                // selectRow in the page script. The columns are ordered day, male, female,
                // as_hatched.
                string d_tr = "<tr id=\"tr" + i + "\" onclick=\"selectRow(" + i + " ,"+(standard_weights_male.Length-1)+")\">" + td_day + td_male + td_female + td_hatch + "</tr>";
                // Odd indexes get the yellow background, so the rows alternate.
                if (i % 2 != 0)
                {
                    d_tr = "<tr id=\"tr" + i + "\" onclick=\"selectRow(" + i + " ,"+(standard_weights_male.Length-1)+")\" style=\"background-color:#ffee5d;\">" + td_day + td_male + td_female + td_hatch + "</tr>";
                }
                rows += d_tr;
            }
            html = html.Replace("{data}", rows);

            // Unescape runs over the whole page after the rows are inserted. The rows contain no
            // backslashes, so they pass through unchanged.
            html = System.Text.RegularExpressions.Regex.Unescape(html);
            Layout.ClearWebView(webvResults, html);
        }
    }
}
