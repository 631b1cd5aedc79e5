/*
 * Launcher screen, kept out of the back stack by NoHistory, with back presses ignored. OnCreate
 * turns off the ShowNavigation and ShowStatusBar flags before the base runs. It then waits for the
 * icon layout's first layout pass to size the icon and logo as screen percentages and show them.
 * Finally it passes a hidden progress bar to Splash.Progress together with a new MainActivity.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using IxviVel.Helper;


namespace IxviVel.PoultryExpert
{
    [Activity(Name = "org.ixvivel.PoultryExpert.SplashScreen",
          Label = "@string/app_name",
          Theme = "@style/AppTheme",
          MainLauncher = true,
          ScreenOrientation = ScreenOrientation.Portrait,
          Icon = "@drawable/app_icon",
          ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
          NoHistory = true
          )]
    public class SplashScreen : BaseActivity
    {
        private ProgressBar pBar;
        /// <summary>
        /// Left empty so Back does nothing while the splash is showing.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            ShowNavigation = false;
            ShowStatusBar = false;

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layLaunch);

            LinearLayout layoutIcon = FindViewById<LinearLayout>(Resource.Id.layIcon);
            LinearLayout layoutLogo = FindViewById<LinearLayout>(Resource.Id.layLogo);

            // Nothing is sized or started unless the launch layout contains layIcon.
            if (layoutIcon != null)
            {
                // Post runs after a layout pass, when screen-relative bounds and margins can be
                // applied.
                layoutIcon.Post(() =>
                {
                    // set width and height to the icon layout according to the screen size
                    Layout.SetViewGroupPercentageBounds(this, layoutIcon, 0.25f, 0.4f, 0.5f, 0.5f);

                    // set logo top margin as a percentage of the screen
                    Layout.SetViewGroupPercentageMarginTop(this, layoutLogo, 0.55f);

                    layoutIcon.Visibility = ViewStates.Visible;
                    layoutLogo.Visibility = ViewStates.Visible;

                    // good bye screen
                    pBar = FindViewById<ProgressBar>(Resource.Id.pBar);

                    pBar.Visibility = ViewStates.Gone;
                    // The bar starts hidden, at 0 out of a maximum of 100.
                    pBar.Progress = 0;
                    pBar.Max = 100;

                    // launch back to main activity
                    Splash.Progress(this, new MainActivity(), pBar);
                });
            }
        }
    }
}
