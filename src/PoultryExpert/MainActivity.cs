/*
 * Shows the home screen, a set of fourteen tiles that each open one calculator or run a share or
 * rate action. OnCreate sets the bold font and localized text on the title and tile captions and
 * loads the app icon into two web views. It then calls AdjustLayouts, which walks a fixed list of
 * tile names and hands each one to AdjustItem. AdjustItem sizes and spaces the tile from the
 * screen width, stores its id name in Tag and attaches Item_Click. Item_Click keeps one last-click
 * time for all tiles so it can drop taps that come too soon, then maps the tag to an activity to
 * start.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System;
using System.Collections.Generic;
using IxviVel.Helper;

namespace IxviVel.PoultryExpert
{
    [Activity(Name = "org.ixvivel.PoultryExpert.MainActivity",
        Label = "@string/app_name",
        Theme = "@style/AppTheme",
        Icon = "@drawable/app_icon",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : BaseActivity
    {
        #region Fields

        /// <summary>
        /// Elapsed-realtime milliseconds of the last accepted tile tap, shared by every tile. It
        /// starts at 0, so the first tap passes once the device has been up for two seconds.
        /// </summary>
        private long mLastClickTime;

        #endregion Fields

        #region Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set before base.OnCreate, the same order SplashScreen uses for its display flags.
            ShowStatusBar = true;
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layMain);

            EnterAnimation();

            CheckUpdates();

            // set title
            Typeface droidKufiBold = Fonts.GetTypeface(this, Fonts.DroidKufiBold);

            TextView tvTitle = FindViewById<TextView>(Resource.Id.tvTitle);
            tvTitle.Typeface = droidKufiBold;
            tvTitle.Text = GetStringValue("app_name");

            // set titles

            AppCompatTextView tvLaubBorsa = FindViewById<AppCompatTextView>(Resource.Id.tvLaubBorsa);
            AppCompatTextView tvEggBorsa = FindViewById<AppCompatTextView>(Resource.Id.tvEggBorsa);
            AppCompatTextView tvFeedCons = FindViewById<AppCompatTextView>(Resource.Id.tvFeedCons);
            AppCompatTextView tvWaterCons = FindViewById<AppCompatTextView>(Resource.Id.tvWaterCons);
            AppCompatTextView tvVent = FindViewById<AppCompatTextView>(Resource.Id.tvVent);
            AppCompatTextView tvTemp = FindViewById<AppCompatTextView>(Resource.Id.tvTemp);
            AppCompatTextView tvWeight = FindViewById<AppCompatTextView>(Resource.Id.tvWeight);
            AppCompatTextView tvLggiting = FindViewById<AppCompatTextView>(Resource.Id.tvLggiting);
            AppCompatTextView tvFCR = FindViewById<AppCompatTextView>(Resource.Id.tvFCR);
            AppCompatTextView tvLiv = FindViewById<AppCompatTextView>(Resource.Id.tvLiv);
            AppCompatTextView tvNextV = FindViewById<AppCompatTextView>(Resource.Id.tvNextV);
            AppCompatTextView tvPfm = FindViewById<AppCompatTextView>(Resource.Id.tvPfm);
            AppCompatTextView tvRate = FindViewById<AppCompatTextView>(Resource.Id.tvRate);
            AppCompatTextView tvShareUs = FindViewById<AppCompatTextView>(Resource.Id.tvShareUs);

            tvLaubBorsa.Typeface = droidKufiBold;
            tvEggBorsa.Typeface = droidKufiBold;
            tvWaterCons.Typeface = droidKufiBold;
            tvFeedCons.Typeface = droidKufiBold;
            tvVent.Typeface = droidKufiBold;
            tvTemp.Typeface = droidKufiBold;
            tvWeight.Typeface = droidKufiBold;
            tvLggiting.Typeface = droidKufiBold;
            tvFCR.Typeface = droidKufiBold;
            tvLiv.Typeface = droidKufiBold;
            tvNextV.Typeface = droidKufiBold;
            tvPfm.Typeface = droidKufiBold;
            tvRate.Typeface = droidKufiBold;
            tvShareUs.Typeface = droidKufiBold;

            tvLaubBorsa.Text = GetStringValue("borsa");
            tvEggBorsa.Text = GetStringValue("egg_borsa");
            tvWaterCons.Text = GetStringValue("water_consumption");
            tvFeedCons.Text = GetStringValue("feed_consumption");

            tvVent.Text = GetStringValue("vent_calcs");
            tvTemp.Text = GetStringValue("temp_d");
            tvWeight.Text = GetStringValue("s_weights");
            tvLggiting.Text = GetStringValue("lighting_progs");
            tvFCR.Text = GetStringValue("fcr_f");
            tvLiv.Text = GetStringValue("liv_f");
            tvNextV.Text = GetStringValue("next_v");
            tvPfm.Text = GetStringValue("pei_f");

            tvRate.Text = GetStringValue("rate_app");
            tvShareUs.Text = GetStringValue("share_app");

            // set icons:
            WebView wbIconPortrait = FindViewById<WebView>(Resource.Id.wbIconPortrait);
            WebView wbIcon = FindViewById<WebView>(Resource.Id.wbIcon);

            Layout.SetImageToWebViewAsync(this, wbIconPortrait, "app_icon", false, true, 63);
            Layout.SetImageToWebViewAsync(this, wbIcon, "app_icon", true, true, 63);
            
            // Runs last, after SetContentView. AdjustItem finds each tile with FindViewById and
            // would get null before the layout is set.
            AdjustLayouts();
        }

        /// <summary>
        /// Precondition: sLayoutId must name a LinearLayout id in layMain. GetIdentifier resolves
        /// the name at run time, so a misspelt entry in AdjustLayouts is not caught when building.
        /// </summary>
        private void AdjustItem(string sLayoutId, bool isLastRow = false)
        {
            // set sizes and paddings

            int WIDTH_PIXELS = Layout.ScreenWidth(this);

            // Content is designed in 2 screen shots of 1300 x 2100
            // the desing icon has a margin of 95px from each side and icon size is 512

            // the layout has padding 95px from each side on the whole screen
            // the layout should have a padding from each side sized equal to the padding between icons on the desing
            // the layout should have a height sized equal to the padding between icons on the desing
            // the iconlayout should have a height = to the width = to icon size on the design

            float padding = (0.072f * WIDTH_PIXELS);
            // Both fractions follow the design sheet above: 95 / 1300 ≈ 0.073 and 512 / 1300 ≈
            // 0.394. On a 1080 px wide screen, padding is 77.76 and size is 423.36, which the
            // casts below turn into 77 and 423.
            float size = (0.392f * WIDTH_PIXELS);

            int resId = this.Resources.GetIdentifier(sLayoutId, "id", this.PackageName);

            View layItem = FindViewById<LinearLayout>(resId);
            // Every tile gets a size-by-size square with left and top margins of padding.
            // Replacing LayoutParameters drops whatever size and margins the layout file gave the
            // tile.
            Android.Widget.LinearLayout.LayoutParams layImgParams = new LinearLayout.LayoutParams((int)size, (int)size)
            {
                LeftMargin = (int)padding,
                TopMargin = (int)padding
            };

            // Only the last tile adds a bottom margin, so the space under the final row matches
            // the gap between rows.
            if (isLastRow)
            {
                layImgParams.BottomMargin = (int)padding;
            }

            layItem.LayoutParameters = layImgParams;
            layItem.RequestLayout();

            // Item_Click switches on this tag, so the string must match one of its case labels
            // exactly, including the "lay" prefix.
            layItem.Tag = sLayoutId;
            layItem.Click += Item_Click;
        }

        /// <summary>
        /// The list order only decides which tile counts as last. Tiles are found by id, so their
        /// on-screen order comes from the layout file.
        /// </summary>
        private void AdjustLayouts()
        {
            #region list of layouts in order

            List<string> layouts = new List<string>();

            layouts.Add("EggBorsa");
            layouts.Add("Borsa");
            layouts.Add("Water");
            layouts.Add("Feed");
            layouts.Add("FCR");
            layouts.Add("Vent");
            layouts.Add("Temp");
            layouts.Add("Weight");
            layouts.Add("Livability");
            layouts.Add("Lighting");
            layouts.Add("PEI");
            layouts.Add("NextVersion");
            layouts.Add("Share");
            layouts.Add("Rating");

            #endregion list of layouts in order

            foreach (string lay in layouts)
            {
                // IndexOf returns the first match, so this test relies on each name being unique.
                // With the list as it stands, only "Rating" gets isLastRow true.
                if (layouts.IndexOf(lay) == layouts.Count - 1)
                {
                    AdjustItem("lay" + lay, true);
                }
                else
                {
                    AdjustItem("lay" + lay);
                }
            }
        }

        /// <summary>
        /// Guards against double taps. A tap within 2000 ms of the last accepted one is dropped
        /// without updating mLastClickTime. Example: an accepted tap at 10,000 ms, a tap at 11,500
        /// (gap 1,500) is dropped, and a tap at 12,100 (gap 2,100) is accepted.
        /// </summary>
        private void Item_Click(object sender, EventArgs e)
        {
            // check double click
            // decline second click if it is within 2000 milliseconds only

            View view = (View)sender;
            // The tile is made unclickable while the tap is handled and made clickable again on
            // both exit paths below.
            view.Clickable = false;
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 2000)
            {
                view.Clickable = true;
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            Intent intent = new Intent();

            string viewTag = (string)view.Tag;
            // Each of the fourteen names added in AdjustLayouts has a case here.
            switch (viewTag)
            {
                case "layWater":
                    // water consumption
                    intent = new Intent(this, typeof(WaterCalc));
                    break;

                case "layFeed":
                    // feed consumption
                    intent = new Intent(this, typeof(FeedCalc));
                    break;

                case "layFCR":
                    // FCR & feed cost calculator
                    intent = new Intent(this, typeof(FCRCalc));
                    break;

                case "layVent":
                    // ventilation calculator
                    intent = new Intent(this, typeof(VentCalc));
                    break;

                case "layTemp":
                    // temperature degrees
                    intent = new Intent(this, typeof(TempCalc));
                    break;

                case "layWeight":
                    // live weight & bw gain & tolerance
                    intent = new Intent(this, typeof(WeightCalc));
                    break;

                case "layBorsa":
                    // borsa
                    intent = new Intent(this, typeof(BorsaCalc));
                    break;

                case "layEggBorsa":
                    // egg borsa
                    intent = new Intent(this, typeof(EggBorsaCalc));
                    break;

                case "layLivability":
                    // Livability
                    intent = new Intent(this, typeof(LivabilityCalc));
                    break;

                case "layLighting":
                    // lighting program
                    intent = new Intent(this, typeof(LightingCalc));
                    break;

                case "layPEI":
                    // performance efficacy index
                    intent = new Intent(this, typeof(PEICalc));
                    break;

                case "layNextVersion":
                    // next version
                    intent = new Intent(this, typeof(NextVersion));
                    break;

                case "layShare":
                    // Share the app between apps
                    Share(false);
                    // Share and Rating act in place, so intent is set to null here and in the
                    // Rating case to skip the StartActivity block.
                    intent = null;
                    break;

                case "layRating":
                    // Rate on google PlayStore
                    Rating();
                    intent = null;
                    break;
            }

            if (intent != null)
            {
                // NoAnimation on the intent, together with OverridePendingTransition(0, 0) right
                // after StartActivity, turns off the window transition when opening the
                // calculator.
                intent.AddFlags(ActivityFlags.NoAnimation);
                StartActivity(intent);
                OverridePendingTransition(0, 0);
            }

            view.Clickable = true;
        }

        #endregion Methods
    }
}
