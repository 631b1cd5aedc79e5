/*
 * Two portrait-only poultry calculator screens follow one pattern. OnCreate applies localized
 * text, a shared typeface and left-to-right or right-to-left layout, then wires up the inputs.
 * Each edit of age or flock size runs Validate, which enables the calculate button only when both
 * fields parse to positive integers, and which also resets the result view to its prompt. Clicking
 * the button parses the fields again, computes per-bird and whole-flock figures, puts them into a
 * localized HTML template and loads it into a web view. FeedCalc works out feed amounts from a
 * 64-day table or a linear formula; WaterCalc works out water amounts from age, flock size and
 * season.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using IxviVel.Helper;
using Android.Views;
using Android.Webkit;
using Android.Support.V7.Widget;

namespace IxviVel.PoultryExpert
{
    /// <summary>
    /// The activity handles orientation and screen-size changes itself, so it is not recreated on
    /// them and the field references and typed values are kept; the screen is also locked to
    /// portrait.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, Label = "@string/app_name", Name = "org.ixvivel.PoultryExpert.FeedCalc", Icon = "@drawable/app_icon", Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FeedCalc : BaseActivity
    {
        /// <summary>
        /// These controls are assigned in OnCreate and read later by the click and validation
        /// handlers, which are only registered after the assignments.
        /// </summary>
        AppCompatButton btnCalc;
        EditText etFAge, etFSize;
        RadioButton radio_st, radio_eq;
        /// <summary>
        /// Holds one value per day of age from 1 to 64, read at index age - 1; the click handler
        /// rejects ages outside 1 to 64 before indexing.
        /// </summary>
        int[] daily_feed_values;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            ShowStatusBar = true;
            base.OnCreate(savedInstanceState);
          
            SetContentView(Resource.Layout.FeedCalcLayout);
            ShowDisclaimer();
            EnterAnimation();
            daily_feed_values = new int[] { 5, 12, 15, 18, 19, 22, 25, 28, 37, 43, 50, 57, 64, 72, 74, 78, 85, 91, 103, 110, 114, 118, 123, 128, 133, 137, 144, 150, 156, 160, 164, 167, 170, 174, 177, 179, 182, 186, 190, 193, 197, 203, 208, 213, 218, 224, 228, 231, 236, 241, 243, 244, 245, 247, 247, 246, 245, 243, 241, 239, 237, 234, 232, 228 };
            var t = Fonts.GetTypeface(this, Fonts.DroidKufiBold);
            var title = FindViewById<TextView>(Resource.Id.textViewTitle);
            title.Typeface = t;
            title.Text = GetStringValue("feed_title");

            // Puts the prompt text into the results view so it starts with guidance instead of
            // being empty.
            ClearWebView();
            var webBaseValues = FindViewById<WebView>(Resource.Id.webBaseValues);
            var webResultValues = FindViewById<WebView>(Resource.Id.webResultValues);
            // Both header web views load the same animation name and differ only in the first flag
            // passed.
            Layout.SetImageToWebViewAsync(this, webBaseValues, "feed_ani", true, true, 67);
            Layout.SetImageToWebViewAsync(this, webResultValues, "feed_ani", false, true, 67);
            var lbFlockData = FindViewById<TextView>(Resource.Id.tvFlockData);
            var lbMethod = FindViewById<TextView>(Resource.Id.tvMethod);
            var lbButton = FindViewById<TextView>(Resource.Id.tvButton);
            var lbNote = FindViewById<TextView>(Resource.Id.tvNote);
            lbFlockData.Typeface = lbMethod.Typeface = lbButton.Typeface = lbNote.Typeface = t;
            lbFlockData.Text = GetStringValue("flock_data");
            lbNote.Text = GetStringValue("disclaimer_title");
            lbMethod.Text = GetStringValue("calculation_method");
            lbButton.Text = GetStringValue("show_results");
            btnCalc = FindViewById<AppCompatButton>(Resource.Id.btnCalc);
            btnCalc.Click += BtnCalc_Click;
            btnCalc.Typeface = t;
            var tvFlockAge = FindViewById<TextView>(Resource.Id.textView1);
            var tvFlockSize = FindViewById<TextView>(Resource.Id.textView2);
            etFAge = FindViewById<EditText>(Resource.Id.etFAge);
            etFSize = FindViewById<EditText>(Resource.Id.etFSize);
            tvFlockAge.Background = title_bg;
            tvFlockSize.Background = title_bg;
            etFAge.Background = text_bg;
            etFSize.Background = text_bg;
            tvFlockAge.Text = GetStringValue("flock_age");
            tvFlockSize.Text = GetStringValue("flock_size");
            // Handlers are attached after the fields are found, so the button state follows every
            // edit; until the first edit the button keeps the enabled state the layout gives it.
            etFAge.TextChanged += EtFAge_TextChanged;
            etFSize.TextChanged += EtFSize_TextChanged;
            etFAge.TransformationMethod = Android.Text.Method.SingleLineTransformationMethod.Instance;
            etFSize.TransformationMethod = Android.Text.Method.SingleLineTransformationMethod.Instance;
            etFAge.RequestFocus();
            tvFlockAge.Typeface = etFAge.Typeface = tvFlockSize.Typeface = etFSize.Typeface = t;
            var rgCalcMethod = FindViewById<RadioGroup>(Resource.Id.rgCalcMethod);
            // Switching the calculation method clears any shown results, because they were
            // computed with the other method.
            rgCalcMethod.CheckedChange += RgCalcMethod_CheckedChange;
            radio_eq = FindViewById<RadioButton>(Resource.Id.radio_eq);
            radio_st = FindViewById<RadioButton>(Resource.Id.radio_st);
            radio_eq.Typeface = radio_st.Typeface = t;
            radio_eq.Text = GetStringValue("equations");
            radio_st.Text = GetStringValue("standard");

            var containerRadio = FindViewById<LinearLayout>(Resource.Id.containerRadio);
            // English gets left-to-right radio rows with text aligned to the end; any other
            // language gets right-to-left rows with text aligned to the start. Both the group and
            // its container are flipped so the whole row mirrors.
            if (UserLanguage == Language.English)
            {
                radio_eq.TextDirection = TextDirection.Ltr;
                radio_st.TextDirection = TextDirection.Ltr;
                radio_eq.TextAlignment = TextAlignment.TextEnd;
                radio_st.TextAlignment = TextAlignment.TextEnd;

                rgCalcMethod.LayoutDirection = LayoutDirection.Ltr;
                containerRadio.LayoutDirection = LayoutDirection.Ltr;
            }
            else
            {
                radio_eq.TextDirection = TextDirection.Rtl;
                radio_st.TextDirection = TextDirection.Rtl;
                radio_eq.TextAlignment = TextAlignment.TextStart;
                radio_st.TextAlignment = TextAlignment.TextStart;

                rgCalcMethod.LayoutDirection = LayoutDirection.Rtl;
                containerRadio.LayoutDirection = LayoutDirection.Rtl;
            }
        }

        private void RgCalcMethod_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            ClearWebView();
        }

        private void BtnCalc_Click(object sender, EventArgs e)
        {
            Layout.HideKeyboard(this);

            var scroll = FindViewById<ScrollView>(Resource.Id.ScrollView1);
            // Scrolls so the button's bottom edge is at the top of the view and the results area
            // below it is in sight; the same scroll is applied again after the result loads.
            scroll.ScrollY = btnCalc.Bottom;

            var webResults = FindViewById<WebView>(Resource.Id.webView2);
            int age;
            // Text that fails to parse leaves age at 0, which falls into the rejection branch
            // below.
            int.TryParse(etFAge.Text.Trim(), out age);
            // Only ages 1 to 64 are accepted, and this bound also keeps age - 1 inside the
            // 64-entry table.
            if (age > 64 || age <= 0)
            {
                Layout.ClearWebView(webResults, GetStringValue("age_must_less64_text"));
            }
            else
            {
                int flockSize;
                // Size text that fails to parse becomes 0, which gives zero amounts rather than an
                // error.
                int.TryParse(etFSize.Text.Trim(), out flockSize);
                // Flock size in thousands of birds, e.g. 2000 birds gives 2.
                float size = flockSize / 1000f;
                float data_cumulative_Kilo = 0;
                float data_daily_Kilo = 0;
                float daily_feed_val = 0;
                float accumulated_feed_val = 0;
                string html = "";

                if (radio_st.Checked)
                {
                    html = GetStringValue("feed_st_results_text");
                    // Standard method: the daily per-bird value is the table entry for this age,
                    // and the cumulative value sums the entries for the days before it. Age 3 with
                    // 2000 birds: daily 15 gives 30 for the flock; cumulative 5 + 12 = 17 gives
                    // 34.
                    daily_feed_val = daily_feed_values[age - 1];
                    data_daily_Kilo = daily_feed_val * size;

                    // The loop covers days 1 to age - 1, so age 1 gives a cumulative total of 0.
                    for (var i = 1; i < age; i++)
                    {
                        accumulated_feed_val = accumulated_feed_val + daily_feed_values[i - 1];
                    }

                    data_cumulative_Kilo = accumulated_feed_val * size;
                }
                else
                {
                    html = GetStringValue("feed_eq_results_text");
                    // Equation method: the per-bird daily value grows by 4.5 per day of age, and
                    // the cumulative value sums 4.5 * j for each earlier day j. Age 3 with 2000
                    // birds: daily 13.5 gives 27 for the flock; cumulative 4.5 + 9 = 13.5 gives
                    // 27.
                    daily_feed_val = age * 4.5f;
                    data_daily_Kilo = size * daily_feed_val;
                    for (var j = 1; j < age; j++)
                    {
                        accumulated_feed_val = accumulated_feed_val + (j * 4.5f);
                    }
                    data_cumulative_Kilo = accumulated_feed_val * size;
                }

                // Placeholders that contain shorter ones ("cumulative_kilo" holds "kilo",
                // "cumulative_sh25" holds "sh25") are replaced first, because doing the short ones
                // first would overwrite parts of the long names. The sh25, sh50 and ton values are
                // the amount divided by 25, 50 and 1000, rounded to two decimals and formatted
                // with the current culture.
                html = html.Replace("cumulative_feed_bird", Math.Round(accumulated_feed_val / 1000, 2).ToString());
                html = html.Replace("cumulative_kilo", Math.Round(data_cumulative_Kilo, 2).ToString());
                html = html.Replace("cumulative_sh25", Math.Round(data_cumulative_Kilo / 25, 2).ToString());
                html = html.Replace("cumulative_sh50", Math.Round(data_cumulative_Kilo / 50, 2).ToString());
                html = html.Replace("cumulative_ton", Math.Round(data_cumulative_Kilo / 1000, 2).ToString());

                // The same divisions are applied to the daily flock amount. Replace is global and
                // case-sensitive, so the template must not use these words anywhere except as
                // placeholders.
                html = html.Replace("kilo", Math.Round(data_daily_Kilo, 2).ToString());
                html = html.Replace("sh25", Math.Round(data_daily_Kilo / 25, 2).ToString());
                html = html.Replace("sh50", Math.Round(data_daily_Kilo / 50, 2).ToString());
                html = html.Replace("ton", Math.Round(data_daily_Kilo / 1000, 2).ToString());

                html = html.Replace("per_bird", Math.Round(daily_feed_val, 2).ToString());
                html = html.Replace("day", age.ToString());
                // The base URL points at the asset images folder, so relative image paths inside
                // the template resolve there.
                webResults.LoadDataWithBaseURL("file:///android_asset/images/", html, "text/html; charset=utf-8", "utf-8", null);
                webResults.SetBackgroundColor(Color.Transparent);
                webResults.RequestFocus();
                scroll.ScrollY = btnCalc.Bottom;
            }
        }

        /// <summary>
        /// Replaces the result content with the prompt text. It is called on every input or option
        /// change, so results from earlier inputs do not stay on screen.
        /// </summary>
        void ClearWebView()
        {
            var webResults = FindViewById<WebView>(Resource.Id.webView2);
            Layout.ClearWebView(webResults, GetStringValue("insert_and_calculate_text"));
        }

        private void EtFAge_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            Validate();
        }

        private void EtFSize_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            Validate();
        }
        /// <summary>
        /// Runs on each text change in either field. The button ends up enabled only when both
        /// fields parse to integers greater than zero, since a failed parse yields 0, and the
        /// results are cleared every time.
        /// </summary>
        void Validate()
        {
            int age;
            int.TryParse(etFAge.Text.Trim(), out age);
            int size;
            int.TryParse(etFSize.Text.Trim(), out size);
            if (string.IsNullOrWhiteSpace(age.ToString()) || string.IsNullOrWhiteSpace(size.ToString()))
            {
                btnCalc.Enabled = false;
            }
            else if (age <= 0 || size <= 0)
            {
                btnCalc.Enabled = false;
            }
            else
            {
                btnCalc.Enabled = true;
            }
            ClearWebView();
        }
    }

    /// <summary>
    /// The water calculator has the same layout and input handling as the feed screen, with summer
    /// and winter radio buttons in place of the method choice.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, Label = "@string/app_name", Name = "org.ixvivel.PoultryExpert.WaterCalc", Icon = "@drawable/app_icon", Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class WaterCalc : BaseActivity
    {
        AppCompatButton btnCalc;
        EditText etFAge, etFSize;
        RadioButton radioSummer, radioWinter;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            ShowStatusBar = true;
            base.OnCreate(savedInstanceState);
           

            SetContentView(Resource.Layout.WaterCalcLayout);
            ShowDisclaimer();
            EnterAnimation();
            var t = Fonts.GetTypeface(this, Fonts.DroidKufiBold);
            var title = FindViewById<TextView>(Resource.Id.textViewTitle);
            title.Typeface = t;
            title.Text = GetStringValue("water_title");

            ClearWebView();
            var webBaseValues = FindViewById<WebView>(Resource.Id.webBaseValues);
            var webResultValues = FindViewById<WebView>(Resource.Id.webResultValues);
            Layout.SetImageToWebViewAsync(this, webBaseValues, "water_ani", true, true, 71);
            Layout.SetImageToWebViewAsync(this, webResultValues, "water_ani", false, true, 71);
            var lbFlockData = FindViewById<TextView>(Resource.Id.tvFlockData);
            var lbMethod = FindViewById<TextView>(Resource.Id.tvMethod);
            var lbButton = FindViewById<TextView>(Resource.Id.tvButton);
            var lbNote = FindViewById<TextView>(Resource.Id.tvNote);
            lbFlockData.Typeface = lbMethod.Typeface = lbButton.Typeface = lbNote.Typeface = t;
            lbFlockData.Text = GetStringValue("flock_data");
            lbNote.Text = GetStringValue("disclaimer_title");
            lbMethod.Text = GetStringValue("seasons");
            lbButton.Text = GetStringValue("show_results");
            btnCalc = FindViewById<AppCompatButton>(Resource.Id.btnCalc);
            // The button starts disabled, and Validate enables it once both fields hold positive
            // numbers.
            btnCalc.Enabled = false;
            btnCalc.Click += BtnCalc_Click;
            btnCalc.Typeface = t;
            var tvFlockAge = FindViewById<TextView>(Resource.Id.textView1);
            var tvFlockSize = FindViewById<TextView>(Resource.Id.textView2);
            etFAge = FindViewById<EditText>(Resource.Id.etFAge);
            etFSize = FindViewById<EditText>(Resource.Id.etFSize);
            tvFlockAge.Background = title_bg;
            tvFlockSize.Background = title_bg;
            etFAge.Background = text_bg;
            etFSize.Background = text_bg;
            tvFlockAge.Text = GetStringValue("flock_age");
            tvFlockSize.Text = GetStringValue("flock_size");
            etFAge.TextChanged += EtFAge_TextChanged;
            etFSize.TextChanged += EtFSize_TextChanged;
            etFAge.TransformationMethod = Android.Text.Method.SingleLineTransformationMethod.Instance;
            etFSize.TransformationMethod = Android.Text.Method.SingleLineTransformationMethod.Instance;
            etFAge.RequestFocus();
            tvFlockAge.Typeface = etFAge.Typeface = tvFlockSize.Typeface = etFSize.Typeface = t;

            var rgSeasons = FindViewById<RadioGroup>(Resource.Id.rgSeasons);
            rgSeasons.CheckedChange += RgSeason_CheckedChange;

            var containerRadio = FindViewById<LinearLayout>(Resource.Id.containerRadio);
            radioSummer = FindViewById<RadioButton>(Resource.Id.radioSummer);
            radioWinter = FindViewById<RadioButton>(Resource.Id.radioWinter);
            radioSummer.Typeface = radioWinter.Typeface = t;
            radioSummer.Text = GetStringValue("summer");
            radioWinter.Text = GetStringValue("winter");
            if (UserLanguage == Language.English)
            {
                radioSummer.TextDirection = TextDirection.Ltr;
                radioWinter.TextDirection = TextDirection.Ltr;
                radioSummer.TextAlignment = TextAlignment.TextEnd;
                radioWinter.TextAlignment = TextAlignment.TextEnd;

                rgSeasons.LayoutDirection = LayoutDirection.Ltr;
                containerRadio.LayoutDirection = LayoutDirection.Ltr;
            }
            else
            {
                radioSummer.TextDirection = TextDirection.Rtl;
                radioWinter.TextDirection = TextDirection.Rtl;
                radioSummer.TextAlignment = TextAlignment.TextStart;
                radioWinter.TextAlignment = TextAlignment.TextStart;

                rgSeasons.LayoutDirection = LayoutDirection.Rtl;
                containerRadio.LayoutDirection = LayoutDirection.Rtl;
            }
        }

        /// <summary>
        /// Sizes a RelativeLayout found by its resource name at runtime. Its height is 30% of
        /// screen width, its left, right and top margins are 7.2% of width, and it gets a bottom
        /// margin only when it is the last row. A 1000-pixel-wide screen gives a height of 300 and
        /// margins of 72.
        /// </summary>
        void AdjustItem(string sLayoutId, bool isLastRow = false)
        {
            var DisplayWidth = Layout.ScreenWidth(this);
            float marginPercent = 0.072f * DisplayWidth;
            float heightPercent = 0.3f * DisplayWidth;
            var my_layout_id = Resources.GetIdentifier(sLayoutId, "id", PackageName);
            View itemTop = FindViewById<RelativeLayout>(my_layout_id);
            LinearLayout.LayoutParams mp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)heightPercent);
            mp.LeftMargin = (int)marginPercent;
            mp.RightMargin = (int)marginPercent;
            mp.TopMargin = (int)marginPercent;
            if (isLastRow)
            {
                mp.BottomMargin = (int)marginPercent;
            }
            itemTop.LayoutParameters = mp;
            itemTop.RequestLayout();
        }

        /// <summary>
        /// Shows the season group only when the selected button's text equals the localized
        /// "equations" string, so it relies on the labels matching that string exactly; any other
        /// choice hides the seasons and changes the caption to temperatures.
        /// </summary>
        private void RadioCalculationMethod_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            var rgSeasons = FindViewById<RadioGroup>(Resource.Id.rgSeasons);
            var lbMethod = FindViewById<TextView>(Resource.Id.tvMethod);
            var rbSelected = FindViewById<RadioButton>(e.CheckedId);
            if (rbSelected.Text == GetStringValue("equations"))
            {
                rgSeasons.Visibility = ViewStates.Visible;
                lbMethod.Text = GetStringValue("seasons");
            }
            else
            {
                rgSeasons.Visibility = ViewStates.Gone;
                lbMethod.Text = GetStringValue("temperatures");
            }
        }
        /// <summary>
        /// Changing season clears shown results, because they depend on the season factor.
        /// </summary>
        private void RgSeason_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            ClearWebView();
        }

        private void BtnCalc_Click(object sender, EventArgs e)
        {
            Layout.HideKeyboard(this);

            var scroll = FindViewById<ScrollView>(Resource.Id.ScrollView1);
            scroll.ScrollY = btnCalc.Bottom;

            var webResults = FindViewById<WebView>(Resource.Id.webView2);
            string html = GetStringValue("water_results_text");
            // The season factor is 1 unless summer is checked; summer doubles every result.
            int type = 1;
            if (radioSummer.Checked)
            {
                type = 2;
            }
            int age;
            int.TryParse(etFAge.Text.Trim(), out age);
            // Only a lower bound is checked here, since no table is indexed, so any positive age
            // is accepted.
            if (age <= 0)
            {
                Layout.ClearWebView(webResults, GetStringValue("age_must_great0_text"));
            }
            else
            {
                int flockSize;
                int.TryParse(etFSize.Text.Trim(), out flockSize);
                float size = flockSize / 1000f;
                // The flock total is age × flock in thousands × season factor × 5.6, and the
                // per-bird value is the same without the flock size. Age 10, 3000 birds, summer:
                // 10 × 3 × 2 × 5.6 = 336 for the flock and 10 × 2 × 5.6 = 112 per bird.
                float data_daily_Liter = age * size * type * 5.6f;
                float data_daily_Bird = age * type * 5.6f;

                // Values are rounded to two decimals and formatted with the current culture, so
                // the decimal separator follows the device locale.
                html = html.Replace("total", Math.Round(data_daily_Liter, 2).ToString());
                html = html.Replace("per_bird", Math.Round(data_daily_Bird, 2).ToString());
                html = html.Replace("day", age.ToString());

                // Loads the filled template with the asset images folder as its base, makes the
                // view transparent and scrolls the results into view as on the feed screen.
                webResults.LoadDataWithBaseURL("file:///android_asset/images/", html, "text/html; charset=utf-8", "utf-8", null);
                webResults.SetBackgroundColor(Color.Transparent);
                webResults.RequestFocus();
                scroll.ScrollY = btnCalc.Bottom;
            }
        }

        void ClearWebView()
        {
            var webResults = FindViewById<WebView>(Resource.Id.webView2);
            Layout.ClearWebView(webResults, GetStringValue("insert_and_calculate_text"));
        }

        private void EtFAge_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            Validate();
        }

        private void EtFSize_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            Validate();
        }
        void Validate()
        {
            int age;
            int.TryParse(etFAge.Text.Trim(), out age);
            int size;
            int.TryParse(etFSize.Text.Trim(), out size);
            if (string.IsNullOrWhiteSpace(age.ToString()) || string.IsNullOrWhiteSpace(size.ToString()))
            {
                btnCalc.Enabled = false;
            }
            else if (age <= 0 || size <= 0)
            {
                btnCalc.Enabled = false;
            }
            else
            {
                btnCalc.Enabled = true;
            }
            ClearWebView();
        }
    }
}
