/*
 * Computes a feed conversion ratio from two entered numbers and shows it on a half-circle gauge
 * and in an HTML result page. OnCreate sets up the views, fonts, text direction and handlers. Each
 * edit to either field runs Validate, which enables the calculate button only for two positive
 * whole numbers and resets the result area through ClearWebView. BtnCalc_Click divides intake by
 * weight, gives the gauge five colored ranges, sets its value, and fills a localized template with
 * the rounded ratio and the gauge's current title and color. Switching the calculation-time radio
 * changes the labels and length limits and empties both fields, which clears the result again.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Webkit;
using IxviVel.Helper;
using IxviVel.Views;
using Android.Graphics;
using Android.Content.PM;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Layout = IxviVel.Helper.Layout;

namespace IxviVel.PoultryExpert
{
    /// <summary>
    /// Portrait only; listing orientation and screen-size changes in ConfigurationChanges makes
    /// Android keep this activity instance instead of recreating it, so typed values and a shown
    /// result survive those changes.
    /// </summary>
    [Activity(Label = "@string/app_name", Icon = "@drawable/app_icon", Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize), Name = "org.ixvivel.PoultryExpert.FCRCalc")]
    public class FCRCalc : BaseActivity
    {
        /// <summary>
        /// Label views above the two inputs; RgCalcTime_CheckedChange switches their text between
        /// two pairs of localized strings.
        /// </summary>
        TextView tvF_intake_avg, tvF_weight_avg;
        /// <summary>
        /// Inputs for the numerator (intake) and denominator (weight) of the ratio; both are
        /// single-line and are trimmed before parsing.
        /// </summary>
        EditText etF_intake_avg, etF_weight_avg;
        AppCompatButton btnCalc;
        /// <summary>
        /// Shared by OnCreate, which sizes it, BtnCalc_Click, which fills and shows it, and
        /// ClearWebView, which hides it.
        /// </summary>
        GaugeView gaugeView;
        /// <summary>
        /// RgCalcTime_CheckedChange reads radio_within's Checked state to choose labels and input
        /// limits.
        /// </summary>
        RadioButton radio_within, radio_after;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            ShowStatusBar = true;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.FCR_calc);

            ShowAbout("about_fcr");
            EnterAnimation();


            Typeface droidkufi = Fonts.GetTypeface(this, Fonts.DroidKufiBold);

            TextView title = FindViewById<TextView>(Resource.Id.tv_title);
            title.Typeface = droidkufi;
            title.Text = GetStringValue("fcr_title");

            // Starts with the prompt text, a zero top margin on the result view and the gauge set
            // to Gone.
            ClearWebView();
            ShowDisclaimer();

            gaugeView = FindViewById<GaugeView>(Resource.Id.gauge_view);
            // Post defers sizing until after the first layout pass, when frm.Width is known;
            // during OnCreate it would still be 0. The height is 80% of the frame width, rounded
            // up, so a 1000 px frame gives a gauge 1000 px wide and 800 px tall.
            gaugeView.Post(() =>
            {

                RelativeLayout frm = FindViewById<RelativeLayout>(Resource.Id.frm_calc);
                int gaugeViewHeight = (int)Math.Ceiling(frm.Width * 0.80f);
                gaugeView.LayoutParameters.Height = gaugeViewHeight;
                gaugeView.LayoutParameters.Width = frm.Width;
                gaugeView.RequestLayout();
            });

            WebView wvAniLeft = FindViewById<WebView>(Resource.Id.wv_ani_left);
            WebView wvAniRight = FindViewById<WebView>(Resource.Id.wv_ani_right);

            Layout.SetImageToWebViewAsync(this, wvAniLeft, "fcr_ani", true, true, 71);
            Layout.SetImageToWebViewAsync(this, wvAniRight, "fcr_ani", false, true, 71);

            TextView tvStep1 = FindViewById<TextView>(Resource.Id.tv_step1);
            TextView tvStep2 = FindViewById<TextView>(Resource.Id.tv_step2);
            TextView tvAbout = FindViewById<TextView>(Resource.Id.tv_about);
            TextView tvDisclaimer = FindViewById<TextView>(Resource.Id.tv_disclaimer);
            TextView tvStep4 = FindViewById<TextView>(Resource.Id.tv_step4);

            tvStep1.Typeface = droidkufi;
            tvStep2.Typeface = droidkufi;
            tvAbout.Typeface = droidkufi;
            tvDisclaimer.Typeface = droidkufi;
            tvStep4.Typeface = droidkufi;

            tvAbout.Text = GetStringValue("about_title");
            tvDisclaimer.Text = GetStringValue("disclaimer_title");
            tvStep2.Text = GetStringValue("calculation_time");
            tvStep1.Text = GetStringValue("required_data");
            tvStep4.Text = GetStringValue("show_results");

            radio_within = FindViewById<RadioButton>(Resource.Id.radio_within);
            radio_after = FindViewById<RadioButton>(Resource.Id.radio_after);
            radio_within.Typeface = droidkufi;
            radio_after.Typeface = droidkufi;

            radio_within.Text = GetStringValue("within_cycle");
            radio_after.Text = GetStringValue("after_sell");
            RadioGroup rgCalcTime = FindViewById<RadioGroup>(Resource.Id.rgCalcTime);
            rgCalcTime.CheckedChange += RgCalcTime_CheckedChange;

            btnCalc = FindViewById<AppCompatButton>(Resource.Id.btn_calc);
            // Disabled until Validate sees two positive whole numbers. Nothing calls Validate
            // during setup, so the button stays off until the first edit.
            btnCalc.Enabled = false;
            btnCalc.Click += BtnCalc_Click;
            btnCalc.Typeface = droidkufi;

            tvF_intake_avg = FindViewById<TextView>(Resource.Id.tv_f_intake_avg);
            tvF_weight_avg = FindViewById<TextView>(Resource.Id.tv_f_weight_avg);
            etF_intake_avg = FindViewById<EditText>(Resource.Id.et_f_intake_avg);
            etF_weight_avg = FindViewById<EditText>(Resource.Id.et_f_weight_avg);


            tvF_intake_avg.Background = title_bg;
            tvF_weight_avg.Background = title_bg;

            etF_intake_avg.Background = text_bg;
            etF_weight_avg.Background = text_bg;

            tvF_intake_avg.Text = GetStringValue("feed_intake_avg");
            tvF_weight_avg.Text = GetStringValue("weight_avg");

            // Every keystroke runs Validate, which also clears any earlier result, so a shown
            // ratio never belongs to edited input.
            etF_intake_avg.TextChanged += EtF_intake_avg_TextChanged;
            etF_weight_avg.TextChanged += EtF_weight_avg_TextChanged;

            etF_intake_avg.TransformationMethod = SingleLineTransformationMethod.Instance;
            etF_weight_avg.TransformationMethod = SingleLineTransformationMethod.Instance;

            etF_intake_avg.RequestFocus();

            tvF_intake_avg.Typeface = droidkufi;
            etF_intake_avg.Typeface = droidkufi;
            tvF_weight_avg.Typeface = droidkufi;
            etF_weight_avg.Typeface = droidkufi;

            LinearLayout ln = FindViewById<LinearLayout>(Resource.Id.ln_calc_result);
            // English gets left-to-right text and layout with the radio labels aligned to the end;
            // every other language gets right-to-left with start alignment.
            if (UserLanguage == Language.English)
            {
                radio_within.TextDirection = TextDirection.Ltr;
                radio_after.TextDirection = TextDirection.Ltr;

                radio_within.TextAlignment = TextAlignment.TextEnd;
                radio_after.TextAlignment = TextAlignment.TextEnd;
                rgCalcTime.LayoutDirection = LayoutDirection.Ltr;
                ln.LayoutDirection = LayoutDirection.Ltr;
            }
            else
            {
                radio_within.TextDirection = TextDirection.Rtl;
                radio_after.TextDirection = TextDirection.Rtl;
                radio_within.TextAlignment = TextAlignment.TextStart;
                radio_after.TextAlignment = TextAlignment.TextStart;
                rgCalcTime.LayoutDirection = LayoutDirection.Rtl;
                ln.LayoutDirection = LayoutDirection.Rtl;
            }

        }

        /// <summary>
        /// Runs only while Validate has the button enabled, so both fields hold positive whole
        /// numbers and the division below has a nonzero denominator.
        /// </summary>
        private void BtnCalc_Click(object sender, EventArgs e)
        {
            Layout.HideKeyboard(this);
            ScrollView scrollView = FindViewById<ScrollView>(Resource.Id.sv_main);
            // Scrolls so the area below the button is in view; this is done again at the end,
            // after the result is loaded.
            scrollView.ScrollY = btnCalc.Bottom;

            WebView wvResult = FindViewById<WebView>(Resource.Id.wv_result);
            ViewGroup.MarginLayoutParams wvLp = (ViewGroup.MarginLayoutParams)wvResult.LayoutParameters;
            // A negative top margin of 45% of the gauge height pulls the result view up over the
            // gauge, e.g. an 800 px gauge gives -360 px. ClearWebView sets it back to 0.
            wvLp.TopMargin = -(int)Math.Ceiling(gaugeView.LayoutParameters.Height * 0.45f);
            wvLp.BottomMargin = (int)Layout.DpToPixels(0, this);
            wvResult.LayoutParameters = wvLp;
            wvResult.RequestLayout();

            float f_intake_avg;
            float f_weight_avg;
            // The same strings Validate parsed as integers are parsed here as floats; a failed
            // parse leaves 0.
            float.TryParse(etF_intake_avg.Text.Trim(), out f_intake_avg);
            float.TryParse(etF_weight_avg.Text.Trim(), out f_weight_avg);

            // Example: intake 3200 and weight 2000 give 1.6.
            float fcrValue = f_intake_avg / f_weight_avg;

            ViewGroup.MarginLayoutParams gaugeLp = (ViewGroup.MarginLayoutParams)gaugeView.LayoutParameters;
            // Lifts the gauge 20 dp into the space above it.
            gaugeLp.TopMargin = -(int)Layout.DpToPixels(20, this);
            gaugeView.LayoutParameters = gaugeLp;
            gaugeView.RequestLayout();

            // All five arcs share this stroke width, so together they draw one band of even
            // thickness.
            float rangeStrokeWidth = Layout.DpToPixels(35, this);

            // The five ranges tile the upper half circle without gaps: 180+69=249, 249+28=277,
            // 277+35=312, 312+21=333 and 333+27=360. Their values fall as the angle grows, from
            // 2.5 at the left end to 1.2 at the right. Each range's EndValue equals the next
            // range's StartValue.
            var red = new GaugeView.Range()
            {
                StartAngle = 180
                ,
                SweepAngle = 69
                ,
                StartValue = 2.5f,
                EndValue = 2f
                ,
                Color = Color.ParseColor("#F03E3E")
                ,
                AntiAlias = true
                ,
                Style = Paint.Style.Stroke
                ,
                StrokeWidth = rangeStrokeWidth
                ,
                Title = "ضعيف جداً"
            };
            var orange = new GaugeView.Range()
            {
                StartAngle = 249,
                SweepAngle = 28
                ,
                StartValue = 2.0f,
                EndValue = 1.8f
                ,
                Color = Color.ParseColor("#FF8080")
                ,
                AntiAlias = true
                ,
                Style = Paint.Style.Stroke
                ,
                StrokeWidth = rangeStrokeWidth
                ,
                Title = "ضعيف"
            };
            var yellow = new GaugeView.Range()
            {
                StartAngle = 277,
                SweepAngle = 35
                ,
                StartValue = 1.8f,
                EndValue = 1.55f
                ,
                Color = Color.ParseColor("#f5af06")
                ,
                AntiAlias = true
                ,
                Style = Paint.Style.Stroke
                ,
                StrokeWidth = rangeStrokeWidth
                ,
                Title = "متوسط"
            };
            var green = new GaugeView.Range()
            {
                StartAngle = 312,
                SweepAngle = 21
                ,
                StartValue = 1.55f,
                EndValue = 1.4f
                ,
                Color = Color.ParseColor("#00CE67")
                ,
                AntiAlias = true
                ,
                Style = Paint.Style.Stroke
                ,
                StrokeWidth = rangeStrokeWidth
                ,
                Title = "جيد"
            };
            var darkGreen = new GaugeView.Range()
            {
                StartAngle = 333,
                SweepAngle = 27
                ,
                StartValue = 1.4f,
                EndValue = 1.2f
                ,
                Color = Color.ParseColor("#008040")
                ,
                AntiAlias = true
                ,
                Style = Paint.Style.Stroke
                ,
                StrokeWidth = rangeStrokeWidth
                ,
                Title = "ممتاز"
            };

            // On every click the ranges are set before setValue, and the title and color below are
            // read only after both calls.
            gaugeView.setRanges(red, orange, yellow, green, darkGreen);
            gaugeView.Visibility = Android.Views.ViewStates.Visible;

            gaugeView.setValue(fcrValue);

            String html = GetStringValue("fcr_results_text");
            // Math.Round works on the float widened to double and keeps two decimals, e.g.
            // 3200/1900 = 1.68421 becomes 1.68.
            html = html.Replace("fcr_result", Math.Round(fcrValue, 2).ToString());
            html = html.Replace("fcr_indicator", gaugeView.CurrentTitle);
            html = html.Replace("fcr_indi_color", Graphics.AndroidColorToHex(gaugeView.CurrentColor));

            // The base URL lets the template refer by relative name to images under the assets
            // images folder.
            wvResult.LoadDataWithBaseURL("file:///android_asset/images/", html, "text/html; charset=utf-8", "utf-8", null);
            wvResult.SetBackgroundColor(Color.Transparent);
            wvResult.RequestFocus();
            scrollView.ScrollY = btnCalc.Bottom;
        }

        /// <summary>
        /// Undoes the result layout from BtnCalc_Click. It resets the top margin to 0, shows the
        /// prompt text in place of the last result, and sets the gauge to Gone so it takes no
        /// space.
        /// </summary>
        private void ClearWebView()
        {
            WebView wvResult = FindViewById<WebView>(Resource.Id.wv_result);
            ViewGroup.MarginLayoutParams wvLp = (ViewGroup.MarginLayoutParams)wvResult.LayoutParameters;
            wvLp.TopMargin = 0;
            wvResult.LayoutParameters = wvLp;
            wvResult.RequestLayout();

            Layout.ClearWebView(wvResult, GetStringValue("insert_and_calculate_text"));
            FindViewById<GaugeView>(Resource.Id.gauge_view).Visibility = Android.Views.ViewStates.Gone;
        }

        private void EtF_intake_avg_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            Validate();
        }

        private void EtF_weight_avg_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// Decides by comparing display text, not ids. When the checked button's text matches the
        /// localized equations label, it shows the season group and sets the seasons heading;
        /// otherwise it hides the group and sets the temperatures heading.
        /// </summary>
        private void RadioCalculationMethod_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            RadioGroup rgSeason = FindViewById<RadioGroup>(Resource.Id.rgSeason);
            TextView tvTemperature = FindViewById<TextView>(Resource.Id.tv_step2);

            RadioButton radio = FindViewById<RadioButton>(e.CheckedId);

            if (radio.Text == GetStringValue("equations"))
            {
                rgSeason.Visibility = Android.Views.ViewStates.Visible;
                tvTemperature.Text = GetStringValue("seasons");
            }
            else
            {
                rgSeason.Visibility = Android.Views.ViewStates.Gone;
                tvTemperature.Text = GetStringValue("temperatures");
            }
        }

        /// <summary>
        /// Reads radio_within rather than e.CheckedId, so any state with it unchecked takes the
        /// after-sale branch. Emptying both fields fires TextChanged, so Validate and ClearWebView
        /// run from those handlers as well as from the explicit calls at the end.
        /// </summary>
        private void RgCalcTime_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {

            if (radio_within.Checked)
            {
                tvF_intake_avg.Text = GetStringValue("feed_intake_avg");
                tvF_weight_avg.Text = GetStringValue("weight_avg");
                // SetFilters replaces the whole filter list; the length limit is 4 characters here
                // and 6 in the after-sale branch.
                etF_intake_avg.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(4) });
                etF_weight_avg.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(4) });
                etF_intake_avg.Text = "";
                etF_weight_avg.Text = "";
            }
            else
            {
                tvF_intake_avg.Text = GetStringValue("after_sell_cumulative_feed_intake");
                tvF_weight_avg.Text = GetStringValue("sold_birds_total_weight");
                etF_intake_avg.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(6) });
                etF_weight_avg.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(6) });
                etF_intake_avg.Text = "";
                etF_weight_avg.Text = "";
            }
            Validate();
            ClearWebView();
        }

        private void RgSeason_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            ClearWebView();
        }

        private void Validate()
        {


            int intakeAvg;
            int weightAvg;
            // Text that Int32.TryParse rejects, such as an empty field or a decimal like 1.5,
            // leaves 0 and falls into the <= 0 branch that disables the button. Only two whole
            // numbers above zero enable it.
            Int32.TryParse(etF_intake_avg.Text.Trim(), out intakeAvg);
            Int32.TryParse(etF_weight_avg.Text.Trim(), out weightAvg);

            if (string.IsNullOrWhiteSpace(intakeAvg.ToString()) || string.IsNullOrWhiteSpace(weightAvg.ToString()))
            {
                btnCalc.Enabled = false;
            }
            else if (intakeAvg <= 0 || weightAvg <= 0)
            {
                btnCalc.Enabled = false;
            }
            else
            {
                btnCalc.Enabled = true;
            }

            // Any change to the inputs discards the displayed result and hides the gauge.
            ClearWebView();

        }
    }
}
