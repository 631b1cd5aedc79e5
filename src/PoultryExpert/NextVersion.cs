/*
 * Shows a what's-new page with share and rating buttons. OnCreate sets the fonts and texts, loads
 * the what's-new HTML, and calls AdjustItem for each button layout. AdjustItem sizes the layout
 * from the screen width, tags it with its own id name and hooks up Item_Click. Item_Click uses
 * that tag to choose Share or Rating, and it ignores taps that come within two seconds of the last
 * accepted one, tracked in mLastClickTime.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;
using IxviVel.Helper;
using Android.Webkit;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Support.V7.Widget;
using static IxviVel.Helper.Web;

namespace IxviVel.PoultryExpert
{
    [Activity(Label = "@string/app_name", Icon = "@drawable/app_icon", Theme = "@style/AppTheme",
        Name = "org.ixvivel.PoultryExpert.NextVersion", ConfigurationChanges = 
        ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class NextVersion : BaseActivity
    {
        /// <summary>
        /// Elapsed-realtime timestamp in milliseconds of the last accepted tap. It starts at 0, so
        /// the first tap passes unless the device has been up for less than two seconds.
        /// </summary>
        long mLastClickTime = 0;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            ShowStatusBar = true;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.NextVersionLayout); 
           
            EnterAnimation();

            Android.Graphics.Typeface titleFont = Fonts.GetTypeface(this, Fonts.DroidKufiBold);
            TextView TitleLbl = FindViewById<TextView>(Resource.Id.titleLbl);
            TitleLbl.Typeface = titleFont;
            TitleLbl.Text = GetStringValue("next_versions");

            ShowWhatsNew();

            WebView aniRed_right = FindViewById<WebView>(Resource.Id.aniRed_right);
            WebView aniRed_left = FindViewById<WebView>(Resource.Id.aniRed_left);
            Layout.SetImageToWebViewAsync(this, aniRed_right, "next_ver_ani", false, true, 66); 
            Layout.SetImageToWebViewAsync(this, aniRed_left, "next_ver_ani", true, true, 66);

            TextView optionsLbl = FindViewById<TextView>(Resource.Id.optionsLbl);
            optionsLbl.Typeface = titleFont;
            optionsLbl.Text = GetStringValue("whats_new");

            AppCompatTextView lblFeedback = FindViewById<AppCompatTextView>(Resource.Id.lblFeedback);
            AppCompatTextView lblShare = FindViewById<AppCompatTextView>(Resource.Id.lblShare);
            lblFeedback.Typeface = titleFont;
            lblShare.Typeface = titleFont;
            lblFeedback.Text = GetStringValue("rate_app");
            lblShare.Text = GetStringValue("share_app");

            // Both items pass true, so each one gets a bottom margin.
            AdjustItem("layShare", true);
            AdjustItem("layRating", true);
        }

        /// <summary>
        /// Sizes the item as a square 0.392 screen widths wide, with a left gap of 0.072 widths. On
        /// a 1080 px wide screen that gives 423 px and 77 px after truncation.
        /// </summary>
        private void AdjustItem(string sLayoutId, bool isLastRow = false)
        {
            int screenWidth = Layout.ScreenWidth(this);
            float itemInterval = 0.072f * screenWidth;
            float itemSize = 0.392f * screenWidth;

            // GetIdentifier resolves the id name at runtime, so sLayoutId must match an id defined
            // in the layout resources.
            int layoutId = this.Resources.GetIdentifier(sLayoutId, "id", this.PackageName);
            View layItem = FindViewById<LinearLayout>(layoutId);

            // New LayoutParams replace the old ones, so any margins set in the layout XML are not
            // kept.
            LinearLayout.LayoutParams lp = new 
                LinearLayout.LayoutParams((int)itemSize, (int)itemSize);
            lp.LeftMargin = (int)itemInterval; 

            if (isLastRow)
            {
                lp.BottomMargin = (int)itemInterval;
            }
            layItem.LayoutParameters = lp;
            layItem.RequestLayout();

            // The tag keeps the id name so Item_Click can tell which item was tapped.
            layItem.Tag = sLayoutId;
            // Each call adds another handler, so calling AdjustItem twice for one item would run
            // Item_Click twice per tap.
            layItem.Click += Item_Click;
        }

        private void Item_Click(object sender, System.EventArgs e)
        {
            View layout = (View) sender;
            // Clickable is turned off while the tap is handled and restored on both exit paths.
            layout.Clickable = false;

            // ElapsedRealtime does not follow wall-clock changes, so the 2000 ms window is
            // measured reliably. A rejected tap does not update the timestamp.
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 2000)
            {
                layout.Clickable = true;
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            // The handled tags set intent to null, which makes them skip the StartActivity block
            // below.
            Intent intent = new Intent();       
            string sourceStr = (string) layout.Tag;
            if (sourceStr != null)
            {
                switch (sourceStr)
                {
                    case "layShare": 
                        Share(false); intent = null; 
                        break;
                    case "layRating": 
                        Rating(); intent = null; 
                        break;
                }
            }

            if (intent != null)
            {
                intent.AddFlags(Android.Content.ActivityFlags.NoAnimation);
                StartActivity(intent); OverridePendingTransition(0, 0);
            }
            layout.Clickable = true;
        }

        private void ShowWhatsNew()
        {
            WebView webvResults = FindViewById<WebView>(Resource.Id.webvResults);

            // The client is set before the page is loaded, so it is already in place for the
            // page's navigation.
            ControlledWebViewClient client = new ControlledWebViewClient();
            webvResults.SetWebViewClient(client);

            string html = GetStringValue("whats_new_text");

            webvResults.LoadDataWithBaseURL(null, html, "text/html; charset=utf-8", "utf-8", null);
            webvResults.SetBackgroundColor(Color.Transparent);

            // Long presses are routed to WebviewLongTapProtector, and long-click is also disabled
            // on the view.
            webvResults.SetOnLongClickListener(new WebviewLongTapProtector());
            webvResults.LongClickable = false;
        }

    }
}
