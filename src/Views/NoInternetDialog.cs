using Android.App;
using Android.Support.V7.Widget;
using Android.Widget;

namespace IxviVel.Views
{
    /// <summary>
    /// Tells the user there is no internet connection and lets him ask for the ad again
    /// </summary>
    public class NoInternetDialog : Dialog
    {
        private readonly BaseActivity activity;
        private readonly TextView tvNoInternet;

        public NoInternetDialog(BaseActivity baseActivity) : base(baseActivity)
        {
            activity = baseActivity;
            // The layout must be set before the FindViewById calls below, since they search only
            // the inflated content.
            SetContentView(Resource.Layout.NoInternetDialog);

            tvNoInternet = FindViewById<TextView>(Resource.Id.tvNoInternet);
            AppCompatButton btnRetry = FindViewById<AppCompatButton>(Resource.Id.btnRetry);
            btnRetry.Text = activity.GetStringValue("retry");
            btnRetry.Click += BtnRetry_Click;
        }

        public override void Show()
        {
            // The text is reset on each Show, so a "retry failed" message from an earlier retry
            // never carries over.
            tvNoInternet.Text = activity.GetStringValue("no_internet_text");
            base.Show();
        }

        /// <summary>
        /// The retry did not bring the connection back
        /// </summary>
        public void RetryFailed()
        {
            tvNoInternet.Text = activity.GetStringValue("retry_failed_text");
        }

        private void BtnRetry_Click(object sender, System.EventArgs e)
        {
            // Retry doesn't hide the dialog itself.
            activity.LoadAdView();
        }
    }
}
