/*
 * Reacts to banner ad events for a host activity. When a load fails it re-checks connectivity,
 * reports the result to the activity and collapses the ad container to zero height. When a load
 * succeeds it reports the connection as up, sizes the container to 120 dp and gives it a
 * background drawable looked up by name. The other overrides only pass the event to the base
 * listener.
 */
using Android.Views;
using Android.Widget;
using IxviVel.PoultryExpert;

namespace IxviVel.Helper
{
    public class AdListener : Android.Gms.Ads.AdListener
    {
        readonly BaseActivity baseActivity;
        readonly ViewGroup container;
        public AdListener(BaseActivity activity, ViewGroup adContainer)
        {
            baseActivity = activity;
            container = adContainer;
        }
        public override void OnAdClicked()
        {
            base.OnAdClicked();

        }

        public override void OnAdClosed()
        {
            base.OnAdClosed();
        }

        public override void OnAdFailedToLoad(int errorCode)
        {
            // Reading Web.InternetConnected runs a blocking network probe, so each load failure
            // triggers a fresh check before the activity is told the result.
            if (!Web.InternetConnected)
            {
                baseActivity.InternetConnectionChanged(false);
            }
            else
            {
                baseActivity.InternetConnectionChanged(true);
            }
            // A height of 0 hides the container without removing it, and OnAdLoaded sets a real
            // height again on a later successful load.
            container.LayoutParameters.Height = 0;
            container.RequestLayout();
            base.OnAdFailedToLoad(errorCode);
        }

        public override void OnAdLeftApplication()
        {
            base.OnAdLeftApplication();
        }

        public override void OnAdLoaded()
        {
            baseActivity.InternetConnectionChanged(true);
            // The 120 dp height scales by screen density, so density 2.0 gives 240 pixels. The
            // replacement parameters are LinearLayout ones with a zero top margin and the
            // container's current width.
            int ads_height =(int) Layout.DpToPixels(120, baseActivity);
            container.LayoutParameters.Height = ads_height;
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(container.Width, ads_height);
            layoutParams.TopMargin = 0; 
            container.LayoutParameters = layoutParams;
            container.Background =baseActivity.GetDrawable(baseActivity.Window.DecorView.Resources.GetIdentifier("adsbg", "drawable", Android.App.Application.Context.PackageName));
            container.RequestLayout();
            base.OnAdLoaded();
        }

        public override void OnAdOpened()
        {
            base.OnAdOpened();
        }


    }
}
