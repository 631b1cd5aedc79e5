/*
 * Estimates how many ventilation fans a house needs from its area, the capacity of one fan and,
 * for the second method, the house height. OnCreate builds the views and handlers, then
 * ResetAirExchangeRate stores a rate for the checked season and method in the shared
 * air_exchange_rate field, which BtnCalc_Click reads. Changing season or method resets that rate
 * and clears the result. Validate runs on each field edit and method change, enabling the button
 * once the fields the chosen method needs are non-blank. BtnCalc_Click checks the numbers, rounds
 * the fan count up and fills a localized HTML template.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Webkit;
using IxviVel.Helper;
using Android.Graphics;
using Android.Content.PM;
using Android.Support.V7.Widget;

using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Layout = IxviVel.Helper.Layout;

namespace IxviVel.PoultryExpert
{
    /// <summary>
    /// Portrait only; kept alive across orientation and screen-size changes instead of being
    /// recreated.
    /// </summary>
    [Activity(Label = "@string/app_name", Icon = "@drawable/app_icon", Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize), Name = "org.ixvivel.PoultryExpert.VentCalc")]
    public class VentCalc : BaseActivity
    {

        EditText et_house_area;
        EditText et_fan_capacity;
        AppCompatButton btnCalc;
        EditText et_house_height;
        RadioButton radio_method_a;
        RadioButton radio_method_b;
        RadioButton radioSummer;
        RadioButton radioWinter;
        /// <summary>
        /// Set only by ResetAirExchangeRate from the season and method radios; method A multiplies
        /// the area by it, and method B divides the volume by it.
        /// </summary>
        float air_exchange_rate;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            ShowStatusBar = true;


            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Vent_calc);

            ShowDisclaimer();
            ShowAbout("about_vent");
            // Loads the static notes page once; it does not depend on any input.
            ShowImportantNotes();
            EnterAnimation();


            Typeface droidkufi = Fonts.GetTypeface(this, Fonts.DroidKufiBold);

            radio_method_a = FindViewById<RadioButton>(Resource.Id.radio_a);
            radio_method_b = FindViewById<RadioButton>(Resource.Id.radio_b);
            radio_method_a.Typeface = droidkufi;
            radio_method_b.Typeface = droidkufi;
            radio_method_a.Text = GetStringValue("methodA");
            radio_method_b.Text = GetStringValue("methodB");

            TextView title = FindViewById<TextView>(Resource.Id.tv_title);
            title.Typeface = droidkufi;
            title.Text = GetStringValue("vent_title");

            WebView wvAniLeft = FindViewById<WebView>(Resource.Id.wv_ani_left);
            WebView wvAniRight = FindViewById<WebView>(Resource.Id.wv_ani_right);

            Layout.SetImageToWebViewAsync(this, wvAniLeft, "fan_ani", true, true, 67);
            Layout.SetImageToWebViewAsync(this, wvAniRight, "fan_ani", false, true, 67);



            TextView tvStep1 = FindViewById<TextView>(Resource.Id.tv_step1);
            TextView tvStep2 = FindViewById<TextView>(Resource.Id.tv_step2);
            TextView tvStep3 = FindViewById<TextView>(Resource.Id.tv_step3);
            TextView tvAbout = FindViewById<TextView>(Resource.Id.tv_about);
            TextView tvDisclaimer = FindViewById<TextView>(Resource.Id.tv_disclaimer);
            TextView tvStep4 = FindViewById<TextView>(Resource.Id.tv_step4);

            tvStep1.Typeface = droidkufi;
            tvStep2.Typeface = droidkufi;
            tvStep3.Typeface = droidkufi;
            tvAbout.Typeface = droidkufi;
            tvDisclaimer.Typeface = droidkufi;
            tvStep4.Typeface = droidkufi;

            tvAbout.Text = GetStringValue("about_title");
            tvDisclaimer.Text = GetStringValue("disclaimer_title");
            tvStep2.Text = GetStringValue("calculation_method");
            tvStep3.Text = GetStringValue("seasons");
            tvStep1.Text = GetStringValue("required_data");
            tvStep4.Text = GetStringValue("show_results");

            btnCalc = FindViewById<AppCompatButton>(Resource.Id.btn_calc);
            btnCalc.Click += BtnCalc_Click;
            btnCalc.Typeface = droidkufi;

            TextView tvAreaText = FindViewById<TextView>(Resource.Id.tv_area);
            TextView tvHeightText = FindViewById<TextView>(Resource.Id.tv_height);
            TextView tvFanCapacityText = FindViewById<TextView>(Resource.Id.tv_fan_cap);
            TextView tvImportantNotesTitle = FindViewById<TextView>(Resource.Id.tv_important_notes_title);

            et_house_area = FindViewById<EditText>(Resource.Id.et_h_area);
            et_fan_capacity = FindViewById<EditText>(Resource.Id.et_fan_cap);
            et_house_height = FindViewById<EditText>(Resource.Id.et_h_height);

            tvAreaText.Background = title_bg;
            tvHeightText.Background = title_bg;
            tvFanCapacityText.Background = title_bg;

            et_house_area.Background = text_bg;
            et_fan_capacity.Background = text_bg;
            et_house_height.Background = text_bg;

            tvImportantNotesTitle.Text = GetStringValue("important_notes_title");


            // All three fields share one handler, which only runs Validate.
            et_house_area.TextChanged += Et_TextChanged;
            et_fan_capacity.TextChanged += Et_TextChanged;
            et_house_height.TextChanged += Et_TextChanged;

            et_house_area.TransformationMethod = SingleLineTransformationMethod.Instance;
            et_fan_capacity.TransformationMethod = SingleLineTransformationMethod.Instance;
            et_house_height.TransformationMethod = SingleLineTransformationMethod.Instance;


            et_house_area.RequestFocus();

            tvAreaText.Typeface = droidkufi;
            tvHeightText.Typeface = droidkufi;
            tvFanCapacityText.Typeface = droidkufi;
            et_house_area.Typeface = droidkufi;
            et_fan_capacity.Typeface = droidkufi;
            et_house_height.Typeface = droidkufi;
            tvImportantNotesTitle.Typeface = droidkufi;

            tvAreaText.Text = GetStringValue("house_area");
            tvHeightText.Text = GetStringValue("house_height");
            tvFanCapacityText.Text = GetStringValue("fan_capacity");

            // Both group handlers reset the rate first, so the rate follows the radios that are
            // checked when the button is pressed.
            RadioGroup radio_method = FindViewById<RadioGroup>(Resource.Id.radio_method);
            radio_method.CheckedChange += RgCalcMethod_CheckedChange;

            RadioGroup rgSeason = FindViewById<RadioGroup>(Resource.Id.rgSeason);
            rgSeason.CheckedChange += RgSeason_CheckedChange;
            radioSummer = FindViewById<RadioButton>(Resource.Id.rbSummer);
            radioWinter = FindViewById<RadioButton>(Resource.Id.rbWinter);
            radioSummer.Typeface = droidkufi;
            radioWinter.Typeface = droidkufi;
            radioSummer.Text = GetStringValue("summer");
            radioWinter.Text = GetStringValue("winter");


            LinearLayout ln = FindViewById<LinearLayout>(Resource.Id.ln_calc_result);

            if (UserLanguage == Language.English)
            {
                radioSummer.TextDirection = TextDirection.Ltr;
                radioWinter.TextDirection = TextDirection.Ltr;
                radioSummer.TextAlignment = TextAlignment.TextEnd;
                radioWinter.TextAlignment = TextAlignment.TextEnd;
                radio_method_a.TextDirection = TextDirection.Ltr;
                radio_method_b.TextDirection = TextDirection.Ltr;
                radio_method_a.TextAlignment = TextAlignment.TextEnd;
                radio_method_b.TextAlignment = TextAlignment.TextEnd;

                rgSeason.LayoutDirection = LayoutDirection.Ltr;
                radio_method.LayoutDirection = LayoutDirection.Ltr;
                ln.LayoutDirection = LayoutDirection.Ltr;

            }
            else
            {
                radioSummer.TextDirection = TextDirection.Rtl;
                radioWinter.TextDirection = TextDirection.Rtl;
                radioSummer.TextAlignment = TextAlignment.TextStart;
                radioWinter.TextAlignment = TextAlignment.TextStart;
                radio_method_a.TextDirection = TextDirection.Rtl;
                radio_method_b.TextDirection = TextDirection.Rtl;
                radio_method_a.TextAlignment = TextAlignment.TextStart;
                radio_method_b.TextAlignment = TextAlignment.TextStart;

                rgSeason.LayoutDirection = LayoutDirection.Rtl;
                radio_method.LayoutDirection = LayoutDirection.Rtl;
                ln.LayoutDirection = LayoutDirection.Rtl;
            }

            // Must run after radioSummer and the method radios are found, since it reads their
            // Checked state; it gives the field its first value.
            ResetAirExchangeRate();
            ClearWebView();

        }

        private void RgSeason_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            ResetAirExchangeRate();
            ClearWebView();
        }

        /// <summary>
        /// Picks one of four rates: summer with method A gives 0.6, other summer cases 5,
        /// non-summer with method A 0.3, and all remaining cases 8. Anything that is not summer,
        /// including no season checked, takes the winter values, and anything that is not method A
        /// takes the method B values.
        /// </summary>
        private void ResetAirExchangeRate()
        {
            if (radioSummer.Checked)
            {
                if (radio_method_a.Checked)
                    air_exchange_rate = 0.6f;
                else
                    air_exchange_rate = 5;
            }
            else
            {
                if (radio_method_a.Checked)
                    air_exchange_rate = 0.3f;
                else
                    air_exchange_rate = 8;
            }
        }

        private void BtnCalc_Click(object sender, EventArgs e)
        {
            Layout.HideKeyboard(this);

            ScrollView scrollView = FindViewById<ScrollView>(Resource.Id.sv_main);
            scrollView.ScrollY = btnCalc.Bottom;

            WebView wvResult = FindViewById<WebView>(Resource.Id.wv_result);

            int fan_cap;
            // A failed parse leaves 0, so empty or non-integer text gets the under-50 message.
            // Each failed check shows its message in the result view and stops.
            int.TryParse(et_fan_capacity.Text.Trim(), out fan_cap);

            if (fan_cap < 50)
            {
                Layout.ClearWebView(wvResult, GetStringValue("fan_capacity_must_great50_text"));
                return;
            }

            int house_area;
            // The area must parse as a whole number; decimal text parses to 0 and shows the area
            // message.
            int.TryParse(et_house_area.Text.Trim(), out house_area);
            if (house_area <= 0)
            {
                Layout.ClearWebView(wvResult, GetStringValue("area_must_great0_text"));
                return;
            }

            String result = GetStringValue("vent_results_text");

            float numberOfFans = 0;

            // Method A example: area 1000, summer rate 0.6 and fan capacity 100 give 1000*0.6/100
            // = 6 fans. Math.Ceiling rounds any fraction up to a whole fan.
            if (radio_method_a.Checked)
            {
                numberOfFans = (float)Math.Ceiling(house_area * air_exchange_rate / fan_cap);
            }
            else
            {
                // Unlike area and capacity, height is parsed as a float; it is the only input
                // method A ignores.
                float house_height;
                float.TryParse(et_house_height.Text.Trim(), out house_height);

                if (house_height <= 0)
                {
                    Layout.ClearWebView(wvResult, GetStringValue("house_height_must_great0_text"));
                    return;
                }

                house_height = house_height / 100; //convert to meter

                // Method B example: a height of 300 becomes 3.0, so area 1000 with winter rate 8
                // gives 1000*3/8 = 375. With capacity 100 that is 3.75, rounded up to 4 fans.
                numberOfFans = (float)Math.Ceiling(house_area * house_height / air_exchange_rate / fan_cap);

            }
            // The fan_cap placeholder does not contain the string fans, so replacing fans first
            // leaves it intact for the second replacement.
            result = result.Replace("fans", numberOfFans.ToString());
            result = result.Replace("fan_cap", fan_cap.ToString());

            wvResult.LoadDataWithBaseURL("file:///android_asset/images/", result, "text/html; charset=utf-8", "utf-8", null);
            wvResult.SetBackgroundColor(Color.Transparent);
            wvResult.RequestFocus();
            // sv_main is the same ScrollView found earlier; the scroll position is applied again
            // after the content load and the focus change.
            View sv_main = FindViewById<ScrollView>(Resource.Id.sv_main);


            sv_main.ScrollY = btnCalc.Bottom;
            wvResult.RequestFocus();

            sv_main.ScrollY = btnCalc.Bottom;
        }

        /// <summary>
        /// Only replaces the result content with the prompt text; no margins or other views are
        /// touched.
        /// </summary>
        private void ClearWebView()
        {
            WebView wvResult = FindViewById<WebView>(Resource.Id.wv_result);
            Layout.ClearWebView(wvResult, GetStringValue("insert_and_calculate_text"));
        }

        private void Et_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// Shows the height row only for method B, then revalidates, because method B also needs
        /// the height field before the button can be enabled.
        /// </summary>
        private void RgCalcMethod_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            ResetAirExchangeRate();
            LinearLayout lnHouseHeight = FindViewById<LinearLayout>(Resource.Id.ln_h_height);
            if (radio_method_b.Checked)
            {
                lnHouseHeight.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                lnHouseHeight.Visibility = Android.Views.ViewStates.Gone;
            }
            Validate();
            ClearWebView();
        }

        /// <summary>
        /// Loads the notes HTML with no base URL. Long taps are taken by WebviewLongTapProtector,
        /// and LongClickable is turned off.
        /// </summary>
        private void ShowImportantNotes()
        {
            WebView wvImportantNotes = FindViewById<WebView>(Resource.Id.wv_vent_important_notes);
            String importantNotes = GetStringValue("vent_important_notes");

            wvImportantNotes.LoadDataWithBaseURL(null, importantNotes, "text/html; charset=utf-8", "utf-8", null);
            wvImportantNotes.SetBackgroundColor(Color.Transparent);

            wvImportantNotes.SetOnLongClickListener(new Helper.Web.WebviewLongTapProtector());
            wvImportantNotes.LongClickable = false;
        }

        /// <summary>
        /// Checks only that the needed fields are non-blank; numeric limits such as the minimum
        /// capacity of 50 are enforced in BtnCalc_Click. If neither method radio is checked, both
        /// conditions are false and the button is enabled.
        /// </summary>
        private void Validate()
        {
            if ((string.IsNullOrWhiteSpace(et_house_area.Text.Trim()) || string.IsNullOrWhiteSpace(et_fan_capacity.Text.Trim())) && radio_method_a.Checked)
            {
                btnCalc.Enabled = false;
            }
            else if ((string.IsNullOrWhiteSpace(et_house_area.Text.Trim()) || string.IsNullOrWhiteSpace(et_fan_capacity.Text.Trim()) || string.IsNullOrWhiteSpace(et_house_height.Text.Trim())) && radio_method_b.Checked)
            {
                btnCalc.Enabled = false;
            }
            else
            {
                btnCalc.Enabled = true;
            }

            // Each call also replaces any shown result with the prompt.
            ClearWebView();

        }
    }
}
