/*
 * Computes a flock's performance efficiency index from five typed values and shows it on a
 * five-band gauge, together with an HTML result text. OnCreate builds the form and wires every
 * input's TextChanged to Validate. Validate enables the button only when all five values parse as
 * positive numbers, and each call runs ClearWebView so an edit wipes the previous result and hides
 * the gauge. BtnCalc_Click positions the gauge and result view and installs bands built from the
 * *_LIMIT and *_COLOR constants. It then computes the index, sets it on the gauge and fills the
 * result template with the value and the gauge's current band title and color.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System;
using IxviVel.Helper;
using IxviVel.Views;

namespace IxviVel.PoultryExpert
{
    [Activity(Name = "org.ixvivel.PoultryExpert.PEICalc",
        Label = "@string/app_name",
        Theme = "@style/AppTheme",
        Icon = "@drawable/app_icon",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class PEICalc : BaseActivity
    {
        #region Fields

        /// <summary>
        /// Upper bounds of the five gauge bands, each paired with its band's color: 0–100, 100–250,
        /// 250–325, 325–375 and 375–425. Each band starts where the one below ends.
        /// </summary>
        private const string AVG_COLOR = "#f5af06";
        private const int AVG_LIMIT = 325;
        private const string BAD_COLOR = "#FF8080";
        private const int BAD_LIMIT = 250;
        private const string EXC_COLOR = "#008040";
        private const int EXC_LIMIT = 425;
        private const string GOOD_COLOR = "#00CE67";
        private const int GOOD_LIMIT = 375;
        private const string POOR_COLOR = "#F03E3E";
        private const int POOR_LIMIT = 100;

        private AppCompatButton btnCalc;
        private EditText etFeedWeight;
        private EditText etSoldAge;
        private EditText etSoldSize;
        private EditText etSoldWeight;
        private EditText etStartFlockSize;
        /// <summary>
        /// Hidden by ClearWebView and made visible again only by BtnCalc_Click.
        /// </summary>
        private GaugeView gaugeView;

        #endregion Fields

        #region Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            ShowStatusBar = true;
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layPEI);

            ShowAbout("about_pei");

            EnterAnimation();

            // set title
            Typeface droidKufiBold = Fonts.GetTypeface(this, Fonts.DroidKufiBold);

            TextView tvTitle = FindViewById<TextView>(Resource.Id.tvTitle);
            tvTitle.Typeface = droidKufiBold;
            tvTitle.Text = GetStringValue("pei_title");

            ShowDisclaimer();

            // size the gauge according to its container
            gaugeView = FindViewById<GaugeView>(Resource.Id.gaugeView);
            // Post defers this until after a layout pass, when layGauge has a measured width. Read
            // directly in OnCreate, the width would still be 0.
            gaugeView.Post(() =>
            {
                RelativeLayout layGauge = FindViewById<RelativeLayout>(Resource.Id.layGauge);
                // The gauge is 80% as tall as its container is wide, so a container 1000 px wide
                // gives a height of 800.
                int gaugeHeight = (int)Math.Ceiling(layGauge.Width * 0.8f);
                gaugeView.LayoutParameters.Height = gaugeHeight;
                gaugeView.LayoutParameters.Width = layGauge.Width;
                gaugeView.RequestLayout();

                // Clears the results again now that the gauge has its size, which also hides the
                // gauge until the first calculation.
                ClearWebView(true);
            });

            // set icons:
            WebView wbIconPortrait = FindViewById<WebView>(Resource.Id.wbIconPortrait);
            WebView wbIcon = FindViewById<WebView>(Resource.Id.wbIcon);

            Layout.SetImageToWebViewAsync(this, wbIconPortrait, "pei_ani", true, true, 65);
            Layout.SetImageToWebViewAsync(this, wbIcon, "pei_ani", false, true, 65);

            // set section titles
            TextView tvRequiredData = FindViewById<TextView>(Resource.Id.tvRequiredData);
            TextView tvShowResults = FindViewById<TextView>(Resource.Id.tvShowResults);
            TextView tvAboutTitle = FindViewById<TextView>(Resource.Id.tvAboutTitle);
            TextView tvDisclaimerTitle = FindViewById<TextView>(Resource.Id.tvDisclaimerTitle);

            tvRequiredData.Typeface = droidKufiBold;
            tvShowResults.Typeface = droidKufiBold;
            tvAboutTitle.Typeface = droidKufiBold;
            tvDisclaimerTitle.Typeface = droidKufiBold;

            tvAboutTitle.Text = GetStringValue("about_title");
            tvDisclaimerTitle.Text = GetStringValue("disclaimer_title");
            tvRequiredData.Text = GetStringValue("required_data");
            tvShowResults.Text = GetStringValue("show_results");

            // calculate button
            btnCalc = FindViewById<AppCompatButton>(Resource.Id.btnCalc);
            // Stays disabled until Validate finds all five inputs acceptable.
            btnCalc.Enabled = false;
            btnCalc.Click += BtnCalc_Click;
            btnCalc.Typeface = droidKufiBold;

            // input titles
            TextView tvStartFlockSize = FindViewById<TextView>(Resource.Id.tvStartFlockSize);
            TextView tvSoldAge = FindViewById<TextView>(Resource.Id.tvSoldAge);
            TextView tvSoldSize = FindViewById<TextView>(Resource.Id.tvSoldSize);
            TextView tvSoldWeight = FindViewById<TextView>(Resource.Id.tvSoldWeight);
            TextView tvFeedWeight = FindViewById<TextView>(Resource.Id.tvFeedWeight);

            tvStartFlockSize.Typeface = droidKufiBold;
            tvSoldAge.Typeface = droidKufiBold;
            tvSoldSize.Typeface = droidKufiBold;
            tvSoldWeight.Typeface = droidKufiBold;
            tvFeedWeight.Typeface = droidKufiBold;

            tvStartFlockSize.Text = GetStringValue("flock_size_from_start");
            tvSoldAge.Text = GetStringValue("sold_birds_age");
            tvSoldSize.Text = GetStringValue("sold_birds_count");
            tvSoldWeight.Text = GetStringValue("sold_birds_total_weight");
            tvFeedWeight.Text = GetStringValue("after_sell_cumulative_feed_intake");

            // inputs
            etStartFlockSize = FindViewById<EditText>(Resource.Id.etStartFlockSize);
            etSoldAge = FindViewById<EditText>(Resource.Id.etSoldAge);
            etSoldSize = FindViewById<EditText>(Resource.Id.etSoldSize);
            etSoldWeight = FindViewById<EditText>(Resource.Id.etSoldWeight);
            etFeedWeight = FindViewById<EditText>(Resource.Id.etFeedWeight);

            // The single-line transformation shows line breaks as spaces, which keeps each input
            // on one line.
            etStartFlockSize.TransformationMethod = Android.Text.Method.SingleLineTransformationMethod.Instance;
            etSoldAge.TransformationMethod = Android.Text.Method.SingleLineTransformationMethod.Instance;
            etSoldSize.TransformationMethod = Android.Text.Method.SingleLineTransformationMethod.Instance;
            etSoldWeight.TransformationMethod = Android.Text.Method.SingleLineTransformationMethod.Instance;
            etFeedWeight.TransformationMethod = Android.Text.Method.SingleLineTransformationMethod.Instance;

            tvStartFlockSize.Background = title_bg;
            tvSoldAge.Background = title_bg;
            tvSoldSize.Background = title_bg;
            tvSoldWeight.Background = title_bg;
            tvFeedWeight.Background = title_bg;

            etStartFlockSize.Background = text_bg;
            etSoldAge.Background = text_bg;
            etSoldSize.Background = text_bg;
            etSoldWeight.Background = text_bg;
            etFeedWeight.Background = text_bg;

            etStartFlockSize.TextChanged += Et_TextChanged;
            etSoldAge.TextChanged += Et_TextChanged;
            etSoldSize.TextChanged += Et_TextChanged;
            etSoldWeight.TextChanged += Et_TextChanged;
            etFeedWeight.TextChanged += Et_TextChanged;

            etStartFlockSize.Typeface = droidKufiBold;
            etSoldAge.Typeface = droidKufiBold;
            etSoldSize.Typeface = droidKufiBold;
            etSoldWeight.Typeface = droidKufiBold;
            etFeedWeight.Typeface = droidKufiBold;

            // Runs once before any typing, so the button state and the placeholder text match the
            // empty fields.
            Validate();

            etStartFlockSize.RequestFocus();

            // set direction according to the user language
            LinearLayout layContent = FindViewById<LinearLayout>(Resource.Id.layContent);
            // English lays the form out left to right and returns early. Every other language
            // falls through to right to left.
            if (UserLanguage == BaseActivity.Language.English)
            {
                layContent.LayoutDirection = LayoutDirection.Ltr;
                return;
            }
            layContent.LayoutDirection = LayoutDirection.Rtl;
        }

        /// <summary>
        /// Only reachable once Validate has enabled the button, so every value read below is
        /// positive and no divisor in the formula is zero.
        /// </summary>
        private void BtnCalc_Click(object sender, EventArgs e)
        {
            Layout.HideKeyboard(this);

            ScrollView scrollView = FindViewById<ScrollView>(Resource.Id.scrollView);
            scrollView.ScrollY = btnCalc.Bottom;

            // place the results below the gauge
            WebView wbResults = FindViewById<WebView>(Resource.Id.wbResults);
            ViewGroup.MarginLayoutParams resultsParams = (ViewGroup.MarginLayoutParams)wbResults.LayoutParameters;
            // Pulls the result view up by 45% of the gauge height, so a gauge 800 px high gives
            // -360. ClearWebView sets this margin back to 0.
            resultsParams.TopMargin = -(int)Math.Ceiling(gaugeView.LayoutParameters.Height * 0.45f);
            resultsParams.BottomMargin = (int)Layout.DpToPixels(0f, this);
            wbResults.LayoutParameters = resultsParams;
            wbResults.RequestLayout();

            ViewGroup.MarginLayoutParams gaugeParams = (ViewGroup.MarginLayoutParams)gaugeView.LayoutParameters;
            // Raises the gauge by 20 dp. ClearWebView does not touch this margin, and each click
            // sets it to the same value.
            gaugeParams.TopMargin = -(int)Layout.DpToPixels(20f, this);
            gaugeView.LayoutParameters = gaugeParams;
            gaugeView.RequestLayout();

            // gauge ranges
            float strokeWidth = Layout.DpToPixels(35f, this);

            // The bands fill a half circle from 180° to 360°: 180 + 42 = 222, + 63 = 285, + 32 =
            // 317, + 21 = 338, + 22 = 360. Each sweep is roughly 0.42° per index point (100 points
            // over 42°, 150 over 63°), so 425 points span close to 180°.
            GaugeView.Range poorRange = new GaugeView.Range()
            {
                StartAngle = 180f,
                SweepAngle = 42f,
                StartValue = 0f,
                EndValue = POOR_LIMIT,
                Color = Color.ParseColor(POOR_COLOR),
                AntiAlias = true,
                Style = Paint.Style.Stroke,
                StrokeWidth = strokeWidth,
                Title = "ضعيف جداً"
            };

            GaugeView.Range badRange = new GaugeView.Range()
            {
                StartAngle = 222f,
                SweepAngle = 63f,
                StartValue = POOR_LIMIT,
                EndValue = BAD_LIMIT,
                Color = Color.ParseColor(BAD_COLOR),
                AntiAlias = true,
                Style = Paint.Style.Stroke,
                StrokeWidth = strokeWidth,
                Title = "ضعيف"
            };

            GaugeView.Range avgRange = new GaugeView.Range()
            {
                StartAngle = 285f,
                SweepAngle = 32f,
                StartValue = BAD_LIMIT,
                EndValue = AVG_LIMIT,
                Color = Color.ParseColor(AVG_COLOR),
                AntiAlias = true,
                Style = Paint.Style.Stroke,
                StrokeWidth = strokeWidth,
                Title = "متوسط"
            };

            GaugeView.Range goodRange = new GaugeView.Range()
            {
                StartAngle = 317f,
                SweepAngle = 21f,
                StartValue = AVG_LIMIT,
                EndValue = GOOD_LIMIT,
                Color = Color.ParseColor(GOOD_COLOR),
                AntiAlias = true,
                Style = Paint.Style.Stroke,
                StrokeWidth = strokeWidth,
                Title = "جيد"
            };

            GaugeView.Range excRange = new GaugeView.Range()
            {
                StartAngle = 338f,
                SweepAngle = 22f,
                StartValue = GOOD_LIMIT,
                EndValue = EXC_LIMIT,
                Color = Color.ParseColor(EXC_COLOR),
                AntiAlias = true,
                Style = Paint.Style.Stroke,
                StrokeWidth = strokeWidth,
                Title = "ممتاز"
            };

            // Passed lowest first, so the ranges are in ascending StartValue order.
            gaugeView.setRanges(new GaugeView.Range[] { poorRange, badRange, avgRange, goodRange, excRange });
            gaugeView.Visibility = ViewStates.Visible;

            // read inputs
            float.TryParse(etStartFlockSize.Text.Trim(), out float startFlockSize);
            // Parsing as float here accepts the whole numbers that Validate required for flock
            // size, age and sold count.
            float.TryParse(etSoldAge.Text.Trim(), out float soldAge);
            float.TryParse(etSoldSize.Text.Trim(), out float soldSize);
            float.TryParse(etSoldWeight.Text.Trim(), out float soldWeight);
            float.TryParse(etFeedWeight.Text.Trim(), out float feedWeight);

            // performance efficiency index = livability % * average weight / (age * FCR) * 100
            float avgWeight = soldWeight / soldSize;
            // Feed eaten per unit of weight sold: 32,300 of feed over 19,000 of weight gives 1.7.
            float fcr = feedWeight / soldWeight;
            // Livability in percent times average weight, divided by age times FCR, times 100.
            // Example: start 10,000, sold 9,500 at age 35, 19,000 total weight, 32,300 feed. That
            // gives livability 95, average weight 2.0 and FCR 1.7, so 95 × 2.0 / (35 × 1.7) × 100
            // ≈ 319.33, which falls in the 250–325 band.
            float pei = soldSize / startFlockSize * 100f * avgWeight / (soldAge * fcr) * 100f;

            gaugeView.setValue(pei);

            // show results
            string resultsHtml = GetStringValue("pei_results_text");
            // Rounded to two decimals, so 319.3277 becomes 319.33.
            resultsHtml = resultsHtml.Replace("pei_result", Math.Round(pei, 2).ToString());
            // Read after setValue(pei), so the title and color describe the band holding the new
            // value.
            resultsHtml = resultsHtml.Replace("pei_indicator", gaugeView.CurrentTitle);
            resultsHtml = resultsHtml.Replace("pei_indi_color", Graphics.AndroidColorToHex(gaugeView.CurrentColor));

            // The base URL lets relative image paths in the result HTML load from the app's assets
            // images folder.
            wbResults.LoadDataWithBaseURL("file:///android_asset/images/", resultsHtml, "text/html; charset=utf-8", "utf-8", null);
            wbResults.SetBackgroundColor(Color.Transparent);
            wbResults.RequestFocus();

            // Repeats the scroll after RequestFocus, which can make the ScrollView move to bring
            // the focused web view into view.
            scrollView.ScrollY = btnCalc.Bottom;
        }

        /// <summary>
        /// Resets the result view to its placeholder text with a top margin of 0. When hideGauge is
        /// true, it also hides the gauge until the next calculation. Every call in this file passes
        /// true.
        /// </summary>
        private void ClearWebView(bool hideGauge = true)
        {
            WebView wbResults = FindViewById<WebView>(Resource.Id.wbResults);
            ViewGroup.MarginLayoutParams resultsParams = (ViewGroup.MarginLayoutParams)wbResults.LayoutParameters;
            resultsParams.TopMargin = 0;
            wbResults.LayoutParameters = resultsParams;
            wbResults.RequestLayout();

            Layout.ClearWebView(wbResults, GetStringValue("insert_and_calculate_text"));

            if (hideGauge)
                gaugeView.Visibility = ViewStates.Gone;
        }

        private void Et_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// Flock size, age and sold count must parse as whole numbers. Text such as 35.5 fails
        /// int.TryParse, leaves 0 and keeps the button disabled. The two weights may have decimals.
        /// </summary>
        private void Validate()
        {
            int.TryParse(etStartFlockSize.Text.Trim(), out int startFlockSize);
            int.TryParse(etSoldAge.Text.Trim(), out int soldAge);
            int.TryParse(etSoldSize.Text.Trim(), out int soldSize);
            float.TryParse(etSoldWeight.Text.Trim(), out float soldWeight);
            float.TryParse(etFeedWeight.Text.Trim(), out float feedWeight);

            if (string.IsNullOrWhiteSpace(startFlockSize.ToString()) || string.IsNullOrWhiteSpace(soldAge.ToString()) || string.IsNullOrWhiteSpace(soldSize.ToString()) || string.IsNullOrWhiteSpace(soldWeight.ToString()) || string.IsNullOrWhiteSpace(feedWeight.ToString()))
            {
                btnCalc.Enabled = false;
            }
            else if (startFlockSize <= 0 || soldAge <= 0 || soldSize <= 0 || soldWeight <= 0 || feedWeight <= 0)
            {
                btnCalc.Enabled = false;
            }
            else
            {
                btnCalc.Enabled = true;
            }

            // Runs on every change, whether or not the button state changed, so any edit discards
            // the result on screen.
            ClearWebView(true);
        }

        #endregion Methods
    }
}
