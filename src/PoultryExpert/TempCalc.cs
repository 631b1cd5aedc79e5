/*
 * Ideal house temperature screen with a simple mode and an accurate mode. The simple mode uses
 * flock age alone; the accurate mode also uses flock size, average weight, house area and a
 * humidity chosen from a five-value spinner. The radio group switches modes: it collapses or
 * expands the extra input section, enables or disables those fields, then re-runs Validate and
 * clears the result. Each text edit runs Validate, which enables the button only when every input
 * the current mode needs is positive. BtnCalc_Click rejects ages outside 1 to 64, looks up a
 * temperature in fixed tables and puts it into a localized HTML result.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System;
using IxviVel.Helper;
using static IxviVel.Helper.Web;
using IxviVel.Views;

namespace IxviVel.PoultryExpert
{
    /// <summary>
    /// Locked to portrait; the listed configuration changes are handled without recreating the
    /// activity, so the entered values are kept.
    /// </summary>
    [Activity(Name = "org.ixvivel.PoultryExpert.TempCalc", Label = "@string/app_name", Icon = "@drawable/app_icon", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]

    public class TempCalc : BaseActivity
    {
        /// <summary>
        /// Enabled or disabled by Validate according to the current mode's required fields.
        /// </summary>
        private AppCompatButton btnCalc;
        private EditText et_house_area;
        /// <summary>
        /// Spinner holding the five humidity choices set up in OnCreate; its selection is read only
        /// when calculating in accurate mode.
        /// </summary>
        private Spinner et_humidity;
        private EditText et_weight_avg;
        /// <summary>
        /// Flock age, required in both modes; the click handler accepts only 1 to 64.
        /// </summary>
        private EditText etFAge;
        /// <summary>
        /// Flock size, hidden and disabled in simple mode.
        /// </summary>
        private EditText etFSize;
        private TextView tvFSize;
        private TextView tvFAge;
        /// <summary>
        /// Accurate mode; while checked, Validate requires age, size, area and weight all above
        /// zero.
        /// </summary>
        private RadioButton radio_acur;
        /// <summary>
        /// Simple mode; while checked, Validate requires only a positive age.
        /// </summary>
        private RadioButton radio_simp;
        private TextView tv_house_area;
        private TextView tv_humidity;
        private TextView tv_weight_avg;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            ShowStatusBar = true;
            // The flag is assigned before base.OnCreate so it is already in place for whatever
            // that method does with it.
            base.OnCreate(savedInstanceState);
            // Must come before every FindViewById below, including those in ShowDisclaimer,
            // ShowAbout and ShowImportantNotes, or the lookups return null.
            SetContentView(Resource.Layout.TempCalc);

            ShowDisclaimer();
            ShowAbout("about_temp");
            ShowImportantNotes();

            EnterAnimation();

            Typeface font = Fonts.GetTypeface(this, Fonts.DroidKufiBold);

            radio_acur = FindViewById<RadioButton>(Resource.Id.radio_acur);
            radio_simp = FindViewById<RadioButton>(Resource.Id.radio_simp);
            radio_acur.Typeface = font;
            radio_simp.Typeface = font;
            radio_acur.Text = GetStringValue("acurated");
            radio_simp.Text = GetStringValue("simple");

            TextView tv_TempTitle = FindViewById<TextView>(Resource.Id.tv_Title);
            tv_TempTitle.Typeface = font;
            tv_TempTitle.Text = GetStringValue("temp_title");

            WebView webViewTempList = FindViewById<WebView>(Resource.Id.webViewTempList);
            WebView webViewTempListLandscape = FindViewById<WebView>(Resource.Id.webViewTempListLandscape);
            // The portrait and landscape web views both get the same animation key.
            Layout.SetImageToWebViewAsync(this, webViewTempList, "temp_ani", true, true, 67);
            Layout.SetImageToWebViewAsync(this, webViewTempListLandscape, "temp_ani", false, true, 67);

            TextView tv_RequiredDataTitle = FindViewById<TextView>(Resource.Id.tv_RequiredDataTitle);
            TextView tv_HowToUseTitle = FindViewById<TextView>(Resource.Id.tv_HowToUseTitle);
            TextView tv_ShowResultsTitle = FindViewById<TextView>(Resource.Id.tv_ShowResultsTitle);
            TextView tv_DisclaimerTitle = FindViewById<TextView>(Resource.Id.tv_DisclaimerTitle);
            TextView tv_AboutTitle = FindViewById<TextView>(Resource.Id.tv_AboutTitle);
            tv_RequiredDataTitle.Typeface = font;
            tv_HowToUseTitle.Typeface = font;
            tv_ShowResultsTitle.Typeface = font;
            tv_DisclaimerTitle.Typeface = font;
            tv_AboutTitle.Typeface = font;
            tv_AboutTitle.Text = GetStringValue("about_title");
            tv_DisclaimerTitle.Text = GetStringValue("disclaimer_title");
            tv_HowToUseTitle.Text = GetStringValue("calculation_method");
            tv_RequiredDataTitle.Text = GetStringValue("required_data");
            tv_ShowResultsTitle.Text = GetStringValue("show_results");

            btnCalc = FindViewById<AppCompatButton>(Resource.Id.btn_Calc);
            // The button's enabled state is not set here; it is first adjusted when a field
            // changes or the mode radio changes.
            btnCalc.Click += BtnCalc_Click;
            btnCalc.Typeface = font;

            tvFAge = FindViewById<TextView>(Resource.Id.tv_FlockAge);
            tvFSize = FindViewById<TextView>(Resource.Id.tv_FlockSize);
            tv_house_area = FindViewById<TextView>(Resource.Id.tv_house_area);
            tv_humidity = FindViewById<TextView>(Resource.Id.tv_humidity);
            tv_weight_avg = FindViewById<TextView>(Resource.Id.tv_weight_avg);
            TextView tv_tempResultTitle = FindViewById<TextView>(Resource.Id.tv_tempResultTitle);

            etFAge = FindViewById<EditText>(Resource.Id.et_FlockAge);
            etFSize = FindViewById<EditText>(Resource.Id.et_FlockSize);
            et_house_area = FindViewById<EditText>(Resource.Id.et_house_area);
            et_weight_avg = FindViewById<EditText>(Resource.Id.et_weight_avg);

            tvFAge.Background = title_bg;
            tvFSize.Background = title_bg;
            tv_house_area.Background = title_bg;
            tv_humidity.Background = title_bg;
            tv_weight_avg.Background = title_bg;
            etFAge.Background = text_bg;
            etFSize.Background = text_bg;
            et_house_area.Background = text_bg;
            et_weight_avg.Background = text_bg;

            // This title sits above the important notes filled in by ShowImportantNotes.
            tv_tempResultTitle.Text = GetStringValue("important_notes_title");

            tvFAge.Text = GetStringValue("flock_age");
            tvFSize.Text = GetStringValue("flock_size");
            tv_house_area.Text = GetStringValue("house_area");
            tv_humidity.Text = GetStringValue("humidity");
            tv_weight_avg.Text = GetStringValue("weight_avg");

            // All four text fields share one handler, so any edit revalidates every input and
            // clears the result.
            etFAge.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>(Et_TextChanged);
            etFSize.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>(Et_TextChanged);
            et_house_area.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>(Et_TextChanged);
            et_weight_avg.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>(Et_TextChanged);

            etFAge.TransformationMethod = SingleLineTransformationMethod.Instance;
            etFSize.TransformationMethod = SingleLineTransformationMethod.Instance;
            et_house_area.TransformationMethod = SingleLineTransformationMethod.Instance;
            et_weight_avg.TransformationMethod = SingleLineTransformationMethod.Instance;

            // The cursor starts in the age field, the only input both modes need.
            etFAge.RequestFocus();

            et_humidity = FindViewById<AppCompatSpinner>(Resource.Id.et_humidity);
            // These five strings are the only humidity values, and each of them has a matching
            // case in every accurate-mode table in BtnCalc_Click.
            string[] humidity = new string[] { "30", "40", "50", "60", "70" };
            Android.Widget.ArrayAdapter<string> adapter = new Views.SpinnerAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, humidity);

            et_humidity.Adapter = adapter;
            // Index 2 preselects "50".
            et_humidity.SetSelection(2);

            et_humidity.Background = text_bg;

            tvFAge.Typeface = font;
            etFAge.Typeface = font;
            tvFSize.Typeface = font;
            etFSize.Typeface = font;
            tv_house_area.Typeface = font;
            tv_humidity.Typeface = font;
            tv_weight_avg.Typeface = font;
            et_house_area.Typeface = font;
            et_weight_avg.Typeface = font;
            tv_tempResultTitle.Typeface = font;

            RadioGroup rgCalcMethod = FindViewById<RadioGroup>(Resource.Id.rgCalcMethod);
            // Hooked up after the radio buttons exist; each mode switch reshapes the form and
            // revalidates.
            rgCalcMethod.CheckedChange += RgCalcMethod_CheckedChange;

            LinearLayout l_main_activity_layout = FindViewById<LinearLayout>(Resource.Id.l_main_activity_layout);
            // English uses left-to-right direction with end-aligned radio text; other languages
            // use right-to-left with start-aligned text.
            if (UserLanguage==Language.English)
            {
                radio_acur.TextDirection = TextDirection.Ltr;
                radio_simp.TextDirection = TextDirection.Ltr;
                radio_acur.TextAlignment = TextAlignment.TextEnd;
                radio_simp.TextAlignment = TextAlignment.TextEnd;
                rgCalcMethod.LayoutDirection = LayoutDirection.Ltr;
                l_main_activity_layout.LayoutDirection = LayoutDirection.Ltr;
            }
            else
            {
                radio_acur.TextDirection = TextDirection.Rtl;
                radio_simp.TextDirection = TextDirection.Rtl;
                radio_acur.TextAlignment = TextAlignment.TextStart;
                radio_simp.TextAlignment = TextAlignment.TextStart;
                rgCalcMethod.LayoutDirection = LayoutDirection.Rtl;
                l_main_activity_layout.LayoutDirection = LayoutDirection.Rtl;
            }

            // Fills the result area with the placeholder text until a calculation is made.
            ClearWebView();
        }

        /// <summary>
        /// Computes the ideal temperature for the current mode and shows it in the result web view,
        /// or shows an age error and stops.
        /// </summary>
        private void BtnCalc_Click(object sender, EventArgs e)
        {
            // The keyboard is hidden first so it does not cover the result.
            Layout.HideKeyboard(this);

            ScrollView sv = FindViewById<ScrollView>(Resource.Id.scrll);
            sv.ScrollY = btnCalc.Bottom;

            WebView webView = FindViewById<WebView>(Resource.Id.webView_result);
            // Stays 0 if no table case matches.
            int idealTemp = 0;
            int flockAge;
            // A failed parse leaves 0, which the range check below rejects.
            int.TryParse(etFAge.Text.Trim(), out flockAge);

            // Validate only checks that age is positive, so this is where ages above 64 are
            // caught; the message replaces the result and no temperature is calculated.
            if (flockAge > 64 || flockAge <= 0)
            {
                Layout.ClearWebView(webView, GetStringValue("age_must_less64_text"));
                return;
            }

            string result = GetStringValue("temp_results_text");

            if (radio_acur.Checked)
            {
                int houseArea;
                int flockSize;
                int flockWeight;
                int humidity;

                int.TryParse(et_house_area.Text.Trim(), out houseArea);
                int.TryParse(etFSize.Text.Trim(), out flockSize);
                int.TryParse(et_weight_avg.Text.Trim(), out flockWeight);
                // The spinner items are plain numeric strings, so this parses to 30, 40, 50, 60 or
                // 70.
                int.TryParse(et_humidity.SelectedItem.ToString().Trim(), out humidity);

                // The weight value is divided by 1000 before multiplying. Example: size 10000,
                // weight 2000, area 1000 gives 10000 * 2.0 / 1000 = 20. Area is never 0 here,
                // because accurate mode enables the button only when area is above zero.
                float flockDensity = flockSize * (flockWeight / 1000f) / houseArea;

                // Up to 21 days, age alone picks the table; in each table every 10-point rise in
                // humidity lowers the temperature by one degree. Ages 1 to 7 start at 34 for
                // humidity 30.
                if (flockAge > 0 && flockAge <= 7)
                {
                    switch (humidity)
                    {
                        case 30:
                            idealTemp = 34;
                            break;
                        case 40:
                            idealTemp = 33;
                            break;
                        case 50:
                            idealTemp = 32;
                            break;
                        case 60:
                            idealTemp = 31;
                            break;
                        case 70:
                            idealTemp = 30;
                            break;
                        default:
                            break;
                    }
                }
                // Ages 8 to 14 start at 32 for humidity 30.
                if (flockAge > 7 && flockAge <= 14)
                {
                    switch (humidity)
                    {
                        case 30:
                            idealTemp = 32;
                            break;
                        case 40:
                            idealTemp = 31;
                            break;
                        case 50:
                            idealTemp = 30;
                            break;
                        case 60:
                            idealTemp = 29;
                            break;
                        case 70:
                            idealTemp = 28;
                            break;
                        default:
                            break;
                    }
                }
                // Ages 15 to 21 start at 29 for humidity 30.
                if (flockAge > 14 && flockAge <= 21)
                {
                    switch (humidity)
                    {
                        case 30:
                            idealTemp = 29;
                            break;
                        case 40:
                            idealTemp = 28;
                            break;
                        case 50:
                            idealTemp = 27;
                            break;
                        case 60:
                            idealTemp = 26;
                            break;
                        case 70:
                            idealTemp = 25;
                            break;
                        default:
                            break;
                    }
                }
                // From day 22 onward only density picks the table, and age no longer matters. A
                // density of exactly 28 lands here; the earlier example of 20 with humidity 50
                // gives 25.
                if (flockAge > 21 && flockDensity <= 28)
                {
                    switch (humidity)
                    {
                        case 30:
                            idealTemp = 27;
                            break;
                        case 40:
                            idealTemp = 26;
                            break;
                        case 50:
                            idealTemp = 25;
                            break;
                        case 60:
                            idealTemp = 24;
                            break;
                        case 70:
                            idealTemp = 23;
                            break;
                        default:
                            break;
                    }
                }
                // Density above 28 up to 30: 25 at humidity 30, down to 21 at 70.
                if (flockAge > 21 && flockDensity > 28 && flockDensity <= 30)
                {
                    switch (humidity)
                    {
                        case 30:
                            idealTemp = 25;
                            break;
                        case 40:
                            idealTemp = 24;
                            break;
                        case 50:
                            idealTemp = 23;
                            break;
                        case 60:
                            idealTemp = 22;
                            break;
                        case 70:
                            idealTemp = 21;
                            break;
                        default:
                            break;
                    }
                }
                // Each further band of 2 density units lowers every entry by one degree; this band
                // starts at 24.
                if (flockAge > 21 && flockDensity > 30 && flockDensity <= 32)
                {
                    switch (humidity)
                    {
                        case 30:
                            idealTemp = 24;
                            break;
                        case 40:
                            idealTemp = 23;
                            break;
                        case 50:
                            idealTemp = 22;
                            break;
                        case 60:
                            idealTemp = 21;
                            break;
                        case 70:
                            idealTemp = 20;
                            break;
                        default:
                            break;
                    }
                }
                // Density above 32 up to 34 starts at 23.
                if (flockAge > 21 && flockDensity > 32 && flockDensity <= 34)
                {
                    switch (humidity)
                    {
                        case 30:
                            idealTemp = 23;
                            break;
                        case 40:
                            idealTemp = 22;
                            break;
                        case 50:
                            idealTemp = 21;
                            break;
                        case 60:
                            idealTemp = 20;
                            break;
                        case 70:
                            idealTemp = 19;
                            break;
                        default:
                            break;
                    }
                }
                // Density above 34 up to 36 starts at 22.
                if (flockAge > 21 && flockDensity > 34 && flockDensity <= 36)
                {
                    switch (humidity)
                    {
                        case 30:
                            idealTemp = 22;
                            break;
                        case 40:
                            idealTemp = 21;
                            break;
                        case 50:
                            idealTemp = 20;
                            break;
                        case 60:
                            idealTemp = 19;
                            break;
                        case 70:
                            idealTemp = 18;
                            break;
                        default:
                            break;
                    }
                }
                // Density above 36 up to 38 starts at 21.
                if (flockAge > 21 && flockDensity > 36 && flockDensity <= 38)
                {
                    switch (humidity)
                    {
                        case 30:
                            idealTemp = 21;
                            break;
                        case 40:
                            idealTemp = 20;
                            break;
                        case 50:
                            idealTemp = 19;
                            break;
                        case 60:
                            idealTemp = 18;
                            break;
                        case 70:
                            idealTemp = 17;
                            break;
                        default:
                            break;
                    }
                }
                // Density above 38 up to 40 starts at 20.
                if (flockAge > 21 && flockDensity > 38 && flockDensity <= 40)
                {
                    switch (humidity)
                    {
                        case 30:
                            idealTemp = 20;
                            break;
                        case 40:
                            idealTemp = 19;
                            break;
                        case 50:
                            idealTemp = 18;
                            break;
                        case 60:
                            idealTemp = 17;
                            break;
                        case 70:
                            idealTemp = 16;
                            break;
                        default:
                            break;
                    }
                }
                // Density above 40 up to 42 starts at 19.
                if (flockAge > 21 && flockDensity > 40 && flockDensity <= 42)
                {
                    switch (humidity)
                    {
                        case 30:
                            idealTemp = 19;
                            break;
                        case 40:
                            idealTemp = 18;
                            break;
                        case 50:
                            idealTemp = 17;
                            break;
                        case 60:
                            idealTemp = 16;
                            break;
                        case 70:
                            idealTemp = 15;
                            break;
                        default:
                            break;
                    }
                }
                // Any density above 42 falls here, from 18 at humidity 30 to 14 at 70.
                if (flockAge > 21 && flockDensity > 42)
                {
                    switch (humidity)
                    {
                        case 30:
                            idealTemp = 18;
                            break;
                        case 40:
                            idealTemp = 17;
                            break;
                        case 50:
                            idealTemp = 16;
                            break;
                        case 60:
                            idealTemp = 15;
                            break;
                        case 70:
                            idealTemp = 14;
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                // Simple mode drops two degrees per week of age: 32 for days 1 to 7, down to 22
                // after day 35. Example: age 30 falls in 29 to 35 and gives 24.
                if (flockAge > 0 && flockAge <= 7)
                {
                    idealTemp = 32;
                }
                if (flockAge > 7 && flockAge <= 14)
                {
                    idealTemp = 30;
                }
                if (flockAge > 14 && flockAge <= 21)
                {
                    idealTemp = 28;
                }
                if (flockAge > 21 && flockAge <= 28)
                {
                    idealTemp = 26;
                }
                if (flockAge > 28 && flockAge <= 35)
                {
                    idealTemp = 24;
                }
                if (flockAge > 35)
                {
                    idealTemp = 22;
                }
            }
            // Every occurrence of the substring "temp" in the template is replaced with the
            // number.
            result = result.Replace("temp", idealTemp.ToString());
            // With this base URL, relative image paths in the HTML resolve to the app's
            // assets/images folder.
            webView.LoadDataWithBaseURL("file:///android_asset/images/", result, "text/html; charset=utf-8", "utf-8", null);
            webView.SetBackgroundColor(Color.Transparent);

            // Focusing the web view can scroll the ScrollView to it, which is why the scroll
            // position is set again afterwards.
            webView.RequestFocus();

            View target = FindViewById<ScrollView>(Resource.Id.scrll);
            target.ScrollY = btnCalc.Bottom;

            // The focus request and scroll reset are repeated, leaving the view scrolled to the
            // button's bottom edge.
            webView.RequestFocus();
            target.ScrollY = btnCalc.Bottom;
        }

        /// <summary>
        /// Puts the placeholder text back in the result view; this is called after each validation
        /// and mode switch.
        /// </summary>
        private void ClearWebView()
        {
            WebView webView = FindViewById<WebView>(Resource.Id.webView_result);
            Layout.ClearWebView(webView, GetStringValue("insert_and_calculate_text"));
        }

        /// <summary>
        /// Shared by all four text fields.
        /// </summary>
        private void Et_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// Switches the form between modes. Accurate mode expands the layout_simp section with 15dp
        /// and 20dp margins and shows and enables the extra fields. Simple mode collapses that
        /// section to zero height, hides the flock-size label and field, and disables size, area
        /// and weight.
        /// </summary>
        private void RgCalcMethod_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            LinearLayout ly = FindViewById<LinearLayout>(Resource.Id.layout_simp);
            if (radio_acur.Checked)
            {
                // WrapContent lets the section grow back to fit its children after having been
                // collapsed to 0.
                ly.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
                (ly.LayoutParameters as LinearLayout.LayoutParams).TopMargin = (int)Layout.DpToPixels(15, this);
                (ly.LayoutParameters as LinearLayout.LayoutParams).BottomMargin = (int)Layout.DpToPixels(20, this);
                // Changes made directly to LayoutParameters only take effect after a new layout
                // pass, which RequestLayout schedules.
                ly.RequestLayout();
                etFSize.Visibility = ViewStates.Visible;
                tvFSize.Visibility = ViewStates.Visible;
                etFSize.Enabled = true;
                et_house_area.Enabled = true;
                et_weight_avg.Enabled = true;
            }
            else
            {
                ly.LayoutParameters.Height = 0;
                (ly.LayoutParameters as LinearLayout.LayoutParams).TopMargin = 0;
                (ly.LayoutParameters as LinearLayout.LayoutParams).BottomMargin = (int)Layout.DpToPixels(15, this);
                ly.RequestLayout();
                etFSize.Visibility = ViewStates.Gone;
                tvFSize.Visibility = ViewStates.Gone;
                etFSize.Enabled = false;
                et_house_area.Enabled = false;
                et_weight_avg.Enabled = false;
            }
            // Revalidates because the required fields differ between modes, then clears any result
            // computed under the other mode.
            Validate();
            ClearWebView();
        }

        /// <summary>
        /// Loads the localized notes HTML into its web view with a transparent background,
        /// registers a long-click listener and turns long-clicking off.
        /// </summary>
        private void ShowImportantNotes()
        {
            WebView notesWebView = FindViewById<WebView>(Resource.Id.importantNotesWebView);
            string notesHtmlContent = GetStringValue("temp_important_notes");
            notesWebView.LoadDataWithBaseURL(null, notesHtmlContent, "text/html; charset=utf-8", "utf-8", null);
            notesWebView.SetBackgroundColor(Color.Transparent);
            notesWebView.SetOnLongClickListener(new WebviewLongTapProtector());
            notesWebView.LongClickable = false;
        }

        /// <summary>
        /// Sets the button state for the current mode and then clears the result. Unparsable text
        /// counts as 0, which fails the positive checks.
        /// </summary>
        private void Validate()
        {
            int flockAge;
            int flockSize;
            int houseArea;
            int flockWeight;
            int.TryParse(etFAge.Text.Trim(), out flockAge);
            int.TryParse(etFSize.Text.Trim(), out flockSize);
            int.TryParse(et_house_area.Text.Trim(), out houseArea);
            int.TryParse(et_weight_avg.Text.Trim(), out flockWeight);

            if ((string.IsNullOrWhiteSpace(flockAge.ToString()) ||
                string.IsNullOrWhiteSpace(flockSize.ToString()) || string.IsNullOrWhiteSpace(houseArea.ToString()) ||
                string.IsNullOrWhiteSpace(flockWeight.ToString())) && radio_acur.Checked)
            {
                btnCalc.Enabled = false;
            }
            else if (string.IsNullOrWhiteSpace(flockAge.ToString()) && radio_simp.Checked)
            {
                btnCalc.Enabled = false;
            }
            else
            {
                // Example: in accurate mode, age 10, size 5000, area 500 and weight 0 disable the
                // button; in simple mode, age 10 alone enables it whatever the other fields hold.
                if ((flockAge <= 0 || flockSize <= 0 || houseArea <= 0 || flockWeight <= 0) && radio_acur.Checked)
                {
                    btnCalc.Enabled = false;
                }
                else if (flockAge <= 0 && radio_simp.Checked)
                {
                    btnCalc.Enabled = false;
                }
                else
                {
                    btnCalc.Enabled = true;
                }
            }
            // Runs on every validation, so any edit or mode change removes the previous
            // temperature.
            ClearWebView();
        }
    }
}
