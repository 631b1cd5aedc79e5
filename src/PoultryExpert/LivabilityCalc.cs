/*
 * Livability screen: takes a flock's total bird count and its death count, and shows mortality and
 * livability as percentages. OnCreate builds the localized, styled form, disables the calculate
 * button and wires both text fields to Validate. Validate enables the button only for a positive
 * total and a death count from zero up to that total, and it wipes any earlier result on every
 * edit. BtnCalc_Click reads the two counts, computes both ratios and fills them into a localized
 * HTML template. It loads that template into the result web view and scrolls so the result sits
 * below the button.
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
using IxviVel.Views;

namespace IxviVel.PoultryExpert
{
    /// <summary>
    /// Locked to portrait; listing Orientation and ScreenSize in ConfigurationChanges means Android
    /// does not recreate the activity for those changes, so typed values and the shown result
    /// survive them.
    /// </summary>
    [Activity(Name = "org.ixvivel.PoultryExpert.LivabilityCalc", Label = "@string/app_name", Icon = "@drawable/app_icon", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]

    public class LivabilityCalc : BaseActivity
    {
        /// <summary>
        /// Starts disabled in OnCreate and afterwards is switched only by Validate, so a click
        /// always finds counts that passed its checks.
        /// </summary>
        private AppCompatButton btnCalc;

        /// <summary>
        /// Total flock size, read as an int by Validate and as a float by BtnCalc_Click.
        /// </summary>
        private EditText etF_all_birds_count;
        /// <summary>
        /// Dead birds; the button stays disabled while this exceeds the total or is negative.
        /// </summary>
        private EditText etF_mortality_count;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Assigned before base.OnCreate so the flag is already in place for whatever that
            // method does with it.
            ShowStatusBar = true;
            base.OnCreate(savedInstanceState);
            // The layout must be set before any FindViewById call, including the one inside
            // ClearWebView below; otherwise those lookups return null.
            this.SetContentView(Resource.Layout.LivabilityCalc);

            EnterAnimation();

            Typeface font = Fonts.GetTypeface(this, Fonts.DroidKufiBold);

            TextView tv_Title = FindViewById<TextView>(Resource.Id.tv_Title);
            tv_Title.Typeface = font;
            tv_Title.Text = GetStringValue("livability_title");

            // Shows the placeholder text and hides the gauge, because no counts have been entered
            // yet.
            ClearWebView();
            ShowAbout("about_livality");
            ShowDisclaimer();

            WebView webViewTempList = FindViewById<WebView>(Resource.Id.webViewTempList);
            WebView webViewTempListLandscape = FindViewById<WebView>(Resource.Id.webViewTempListLandscape);
            // The portrait and landscape web views both receive the same animation key.
            Layout.SetImageToWebViewAsync(this, webViewTempList, "livability_ani", true, true, 65);
            Layout.SetImageToWebViewAsync(this, webViewTempListLandscape, "livability_ani", false, true, 65);

            TextView tv_RequiredDataTitle = FindViewById<TextView>(Resource.Id.tv_RequiredDataTitle);
            TextView tv_ShowResultsTitle = FindViewById<TextView>(Resource.Id.tv_ShowResultsTitle);
            TextView tv_AboutTitle = FindViewById<TextView>(Resource.Id.tv_AboutTitle);
            TextView tv_DisclaimerTitle = FindViewById<TextView>(Resource.Id.tv_DisclaimerTitle);
            tv_RequiredDataTitle.Typeface = font;
            tv_ShowResultsTitle.Typeface = font;
            tv_AboutTitle.Typeface = font;
            tv_DisclaimerTitle.Typeface = font;
            tv_AboutTitle.Text = GetStringValue("about_title");
            tv_DisclaimerTitle.Text = GetStringValue("disclaimer_title");
            tv_RequiredDataTitle.Text = GetStringValue("mortality_data");
            tv_ShowResultsTitle.Text = GetStringValue("show_results");

            btnCalc = FindViewById<AppCompatButton>(Resource.Id.btn_Calc);
            // Fields start empty, so nothing can be calculated until Validate accepts both counts.
            btnCalc.Enabled = false;
            btnCalc.Click += BtnCalc_Click;
            btnCalc.Typeface = font;

            TextView tv_deathCount = FindViewById<TextView>(Resource.Id.tv_deathCount);
            TextView tv_AllBirdsCount = FindViewById<TextView>(Resource.Id.tv_AllBirdsCount);

            etF_mortality_count = FindViewById<EditText>(Resource.Id.et_deathCount);
            etF_all_birds_count = FindViewById<EditText>(Resource.Id.et_AllBirdsCount);

            tv_deathCount.Background = title_bg;
            tv_AllBirdsCount.Background = title_bg;
            etF_mortality_count.Background = text_bg;
            etF_all_birds_count.Background = text_bg;

            tv_deathCount.Text = GetStringValue("mortality_count");
            tv_AllBirdsCount.Text = GetStringValue("all_birds_count");

            // Every keystroke in either field re-runs Validate, which also clears the shown result
            // so it never describes numbers that have since changed.
            etF_all_birds_count.TextChanged += EtF_all_birds_count_TextChanged;
            etF_mortality_count.TextChanged += EtF_mortality_count_TextChanged;

            etF_all_birds_count.TransformationMethod = SingleLineTransformationMethod.Instance;
            etF_mortality_count.TransformationMethod = SingleLineTransformationMethod.Instance;

            // The cursor starts in the death-count field rather than the total.
            etF_mortality_count.RequestFocus();

            tv_deathCount.Typeface = font;
            etF_all_birds_count.Typeface = font;
            tv_AllBirdsCount.Typeface = font;
            etF_mortality_count.Typeface = font;



            LinearLayout l_main_activity_layout = FindViewById<LinearLayout>(Resource.Id.l_main_activity_layout);
            // English lays the form out left to right; every other language uses right to left.
            if (UserLanguage == Language.English)
                l_main_activity_layout.LayoutDirection = LayoutDirection.Ltr;
            else
                l_main_activity_layout.LayoutDirection = LayoutDirection.Rtl;

        }

        private void BtnCalc_Click(object sender, EventArgs e)
        {
            // Hides the keyboard first so it does not cover the result that is about to appear.
            Layout.HideKeyboard(this);

            View sv = FindViewById<ScrollView>(Resource.Id.scrll);
            sv.ScrollY = btnCalc.Bottom;

            WebView webView = FindViewById<WebView>(Resource.Id.webView_result);

            string result = GetStringValue("livality_results_text");
            float allCount;
            float mortalityCount;
            // TryParse leaves 0 on failure, but the button is enabled only after both texts parse
            // as whole numbers with a total above zero, so the divisions below never divide by
            // zero.
            float.TryParse(etF_all_birds_count.Text.Trim(), out allCount);
            float.TryParse(etF_mortality_count.Text.Trim(), out mortalityCount);

            // Example: total 1000 and deaths 50 give 50 / 1000 = 0.05 mortality and (1000 - 50) /
            // 1000 = 0.95 livability.
            float fMortality = mortalityCount / allCount;
            float fLivability = (allCount - mortalityCount) / allCount;
            // The "%" format multiplies by 100, so 0.05 becomes "5.00%" and 0.95 becomes "95.00%".
            string strMortality = fMortality.ToString("0.00%");
            string strLivability = fLivability.ToString("0.00%");

            // The template text carries the words livality_percent and mortality_percent as
            // placeholders, and each occurrence is replaced.
            result = result.Replace("livality_percent", strLivability);
            result = result.Replace("mortality_percent", strMortality);

            // With this base URL, relative image paths in the HTML resolve to the app's
            // assets/images folder.
            webView.LoadDataWithBaseURL("file:///android_asset/images/", result, "text/html; charset=utf-8", "utf-8", null);
            webView.SetBackgroundColor(Color.Transparent);

            // RequestFocus can make the ScrollView jump to the focused view, so the scroll
            // position is set again right after it.
            webView.RequestFocus();

            sv.ScrollY = btnCalc.Bottom;

        }

        private void ClearWebView()
        {
            WebView webView = FindViewById<WebView>(Resource.Id.webView_result);

            // The cast assumes the web view sits in a parent whose layout params carry margins;
            // the top margin is reset to 0 before the placeholder is shown.
            ViewGroup.MarginLayoutParams lp = (ViewGroup.MarginLayoutParams)webView.LayoutParameters;
            lp.TopMargin = 0;
            webView.LayoutParameters = lp;
            webView.RequestLayout();

            Layout.ClearWebView(webView, GetStringValue("insert_and_calculate_text"));


            // The gauge is hidden whenever the result is cleared, which happens on every edit.
            FindViewById<GaugeView>(Resource.Id.gaugeView).Visibility = ViewStates.Gone;
        }

        private void EtF_all_birds_count_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            Validate();
        }

        private void EtF_mortality_count_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// Decides whether the calculate button is usable from the two field texts, then clears the
        /// result; it runs on each change to either field.
        /// </summary>
        private void Validate()
        {
            int allBirdsCount;
            int mortalityCount;
            int.TryParse(etF_all_birds_count.Text.Trim(), out allBirdsCount);
            int.TryParse(etF_mortality_count.Text.Trim(), out mortalityCount);

            if (string.IsNullOrWhiteSpace(allBirdsCount.ToString()) || string.IsNullOrWhiteSpace(etF_mortality_count.Text))
            {
                btnCalc.Enabled = false;
            }
            else
            {
                // Example: total 100 with deaths 0 to 100 enables the button, while total 0,
                // deaths -1 or deaths 101 disables it. Text that does not parse as an int counts
                // as 0, so an empty or decimal total also disables it.
                if (allBirdsCount <= 0 || mortalityCount < 0 || mortalityCount > allBirdsCount)
                {
                    btnCalc.Enabled = false;
                }
                else
                {
                    btnCalc.Enabled = true;
                }
            }
            // Runs whether or not the input is valid, so stale results are removed as soon as the
            // user edits.
            ClearWebView();
        }
    }
}
