/*
 * Base activity with shared helpers for the app's screens: localized string lookup, a banner ad,
 * immersive system UI, rating and sharing, HTML about and disclaimer pages, a no-internet dialog
 * and an update check. OnCreate loads the strings table, fixes the language and builds the dialog,
 * and most helpers depend on those steps having run. CheckUpdates awaits GetDataAsync, which fills
 * the two version fields, and then raises a notification through ShowUpdates when the fetched
 * version differs. Each time content is set, OnContentChanged rebuilds the ad in the layout's Ads
 * container, and window focus re-applies the system UI flags.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Icu.Util;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.IO;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using IxviVel.Helper;
using IxviVel.Helper.Data;
using static IxviVel.Helper.Web;
using IxviVel.Views;

namespace IxviVel
{
    [Activity(Name = "org.ixvivel.PoultryExpert.BaseActivity")]
    public class BaseActivity : AppCompatActivity
    {
        /// <summary>
        /// Read by EnableImmersiveMode: false adds flags that hide the navigation bar.
        /// </summary>
        public bool ShowNavigation { get; set; } = true;
        /// <summary>
        /// Read by EnableImmersiveMode: false adds full-screen flags that hide the status bar.
        /// </summary>
        public bool ShowStatusBar { get; set; } = true;

        /// <summary>
        /// Written by GetDataAsync and read by CheckUpdates; an empty value means no usable data
        /// was fetched.
        /// </summary>
        private string newVersion = "";
        /// <summary>
        /// Items are separated by '#', which ShowUpdates splits into separate notification lines.
        /// </summary>
        private string whatsNew = "";
        private AdView mAdView;
        private AdRequest adRequest;
        private NoInternetDialog noInternetDlg;

        /// <summary>
        /// The version code is compared as a string, so any difference triggers the notification,
        /// not only a higher number. If either fetched field is blank, nothing is shown.
        /// </summary>
        public async void CheckUpdates()
        {
            PackageInfo pi = PackageManager.GetPackageInfo(PackageName, PackageInfoFlags.MatchAll);
            var currentVersion = pi.VersionCode.ToString();

            await GetDataAsync();

            if (!string.IsNullOrWhiteSpace(newVersion) && !string.IsNullOrWhiteSpace(whatsNew))
            {
                if (newVersion != currentVersion)
                {
                    // New update available..
                    ShowUpdates(whatsNew);
                }
            }
        }

        /// <summary>
        /// Parsing is plain text splitting, not JSON. For content {nv:42,wn:Fix A#Fix B}, the text
        /// after "nv:" up to the first comma gives "42", and the text after "wn:" up to the first
        /// "}" gives "Fix A#Fix B".
        /// </summary>
        public async Task GetDataAsync()
        {
            try
            {
                var uri = ServerUri("https://ixvivel.org/penv.json");
                using HttpClient httpClient = new HttpClient();
                using var response = await httpClient.GetAsync(uri);
                var content = await response.Content.ReadAsStringAsync();
                newVersion = content.Split("nv:")[1].Split(",")[0];
                whatsNew = content.Split("wn:")[1].Split("}")[0];
            }
            catch (Exception)
            {
                newVersion = "";
                whatsNew = "";
            }
        }
        public string GetStringValue(string Key)
        {
            return GetStringValue(Key, UserLanguage);
        }

        /// <summary>
        /// Scans every row until the first case-insensitive match on the Key column, then reads the
        /// column for the requested language. It returns "" when no row matches. It needs
        /// stringsTable, which OnCreate loads.
        /// </summary>
        public string GetStringValue(string Key, Language Lang)
        {
            string val = "";

            foreach (DataRow row in stringsTable.Rows)
            {
                if (Key.ToLower() == row["Key"].ToString().ToLower())
                {
                    switch (Lang)
                    {
                        case Language.Arabic:
                            val = row["Arabic"].ToString();
                            break;

                        case Language.English:
                            val = row["English"].ToString();
                            break;
                    }
                    break;
                }
            }

            return val;
        }

        /// <summary>
        /// Runs on every OnContentChanged. If the layout has no view with the Ads id, nothing is
        /// built, but MobileAds is still initialized.
        /// </summary>
        public void LoadAd()
        {
            string AdMobAppID = GetString(Resource.String.admob_app_id);
            MobileAds.Initialize(ApplicationContext, AdMobAppID);

            if (Debugger.IsAttached)
            {
                adRequest = new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID").Build();
            }
            else
            {
                adRequest = new AdRequest.Builder().Build();
            }

            var adsLayout = FindViewById<LinearLayoutCompat>(Resource.Id.Ads);
            if (adsLayout != null)
            {
                // Post to fill ads
                adsLayout.Post(() =>
                {
                    // Clears the ad from an earlier content change so that ads do not pile up.
                    adsLayout.RemoveAllViews();

                    LinearLayoutCompat.LayoutParams layoutParams = new LinearLayoutCompat.LayoutParams(adsLayout.Width, adsLayout.Height);
                    mAdView = new AdView(this);
                    mAdView.LayoutParameters = layoutParams;
                    // The ad height is the container's pixel height converted to dp. Full width
                    // fills the container horizontally.
                    mAdView.AdSize = new AdSize(AdSize.FullWidth, (int)Layout.PixelsToDp(adsLayout.Height, this));
                    mAdView.AdUnitId = GetString(Resource.String.ad_unit_id);
                    mAdView.AdListener = new Helper.AdListener(this, adsLayout);

                    adsLayout.AddView(mAdView, 0);
                    mAdView.LoadAd(adRequest);
                });
            }
        }

        /// <summary>
        /// Reloads into the existing ad view, so it relies on LoadAd's posted callback having
        /// already created mAdView.
        /// </summary>
        public void LoadAdView()
        {
            mAdView.LoadAd(adRequest);
        }

        public override void OnContentChanged()
        {
            base.OnContentChanged();
            LoadAd();
        }

        /// <summary>
        /// System UI flags are set again each time the window regains focus, which keeps the chosen
        /// full-screen state.
        /// </summary>
        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            if (hasFocus == true)
            {
                this.EnableImmersiveMode();
            }
        }


        /// <summary>
        /// Tries the store app through the market scheme first. If no activity can handle that
        /// link, it opens the web store page instead.
        /// </summary>
        public void Rating()
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse("market://details?id=" + PackageName);
            var i = new Intent(Intent.ActionView, uri);
            // The flags keep the store out of this activity's history and open it as its own task.
            i.AddFlags(ActivityFlags.NoHistory | ActivityFlags.NewDocument | ActivityFlags.MultipleTask);
            try
            {
                StartActivity(i);
            }
            catch (ActivityNotFoundException)
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + PackageName)));
            }
        }


        /// <summary>
        /// With ShareAppIcon true, it shares a PNG of the launcher icon plus text. Otherwise it
        /// shares only the text, with {0} replaced by the localized app_name.
        /// </summary>
        public void Share(bool ShareAppIcon = false)
        {
            if (ShareAppIcon)
            {
                var appIcon = Resource.Drawable.app_icon;
                Android.Net.Uri uri = new Android.Net.Uri.Builder()
                  .Scheme(ContentResolver.SchemeAndroidResource)
                  .Authority(Resources.GetResourcePackageName(appIcon))
                  .AppendPath(Resources.GetResourceTypeName(appIcon))
                  .AppendPath(Resources.GetResourceEntryName(appIcon))
                  .Build();

                // The icon is re-encoded to a file in the cache directory each time, overwriting
                // the previous copy.
                Java.IO.File cachePath = new Java.IO.File(this.CacheDir, "app_icon.png");
                Bitmap bitmap = BitmapFactory.DecodeResource(Resources, Resource.Mipmap.ic_launcher);
                Stream stream = new FileStream(cachePath.AbsolutePath, FileMode.Create);
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                stream.Close();
                // The authority PackageName + ".fileprovider" must match a FileProvider declared
                // for the app, or GetUriForFile throws.
                uri = Android.Support.V4.Content.FileProvider.GetUriForFile(this, PackageName + ".fileprovider", cachePath);
                ShareImageUri(uri);
            }
            else
            {
                Intent sendIntent = new Intent();
                sendIntent.SetAction(Intent.ActionSend);
                sendIntent.SetType("text/plain");
                sendIntent.PutExtra(Intent.ExtraText, ("{0} ، يمكنك تحميل التطبيق من هنا: https://play.google.com/store/apps/details?id=" + this.PackageName).Replace("{0}", GetStringValue("app_name")));
                sendIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                StartActivity(Intent.CreateChooser(sendIntent, "مشاركة تطبيق {0}".Replace("{0}", GetStringValue("app_name"))));
            }
        }
        /// <summary>
        /// The value stored under stringKey is treated as HTML and loaded with a null base URL.
        /// Long clicks are blocked so that no text selection or context menu appears. Nothing
        /// happens if the layout has no webview.
        /// </summary>
        public void ShowAbout(string stringKey)
        {
            var webview = FindViewById<WebView>(Resource.Id.webview);
            if (webview != null)
            {
                var text = GetStringValue(stringKey);
                webview.LoadDataWithBaseURL(null, text, "text/html; charset=utf-8", "utf-8", null);
                webview.SetBackgroundColor(Android.Graphics.Color.Transparent);
                webview.SetOnLongClickListener(new WebviewLongTapProtector());
                webview.LongClickable = false;
            }
        }
        /// <summary>
        /// Same as ShowAbout, but it always uses the disclaimer_text entry and the disclaimer web
        /// view.
        /// </summary>
        public void ShowDisclaimer()
        {
            var webview = FindViewById<WebView>(Resource.Id.webview_disclaimer);
            if (webview != null)
            {
                var text = GetStringValue("disclaimer_text");
                webview.LoadDataWithBaseURL(null, text, "text/html; charset=utf-8", "utf-8", null);
                webview.SetBackgroundColor(Android.Graphics.Color.Transparent);
                webview.SetOnLongClickListener(new WebviewLongTapProtector());
                webview.LongClickable = false;
            }
        }


        /// <summary>
        /// Requires OnCreate to have created noInternetDlg. A loss while the dialog is already open
        /// counts as a failed retry instead of a second show.
        /// </summary>
        internal void InternetConnectionChanged(bool connected)
        {
            if (!connected)
            {
                if (!noInternetDlg.IsShowing)
                {
                    noInternetDlg.Show();
                }
                else
                {
                    noInternetDlg.RetryFailed();
                }
            }
            else
            {
                if (noInternetDlg.IsShowing)
                {
                    noInternetDlg.Hide();
                }
            }
        }

        /// <summary>
        /// The first assignment is overwritten by the computed flags below. When both properties
        /// are true, the flags stay 0 and the bars are shown normally.
        /// </summary>
        protected void EnableImmersiveMode()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                Window.DecorView.SystemUiVisibility = StatusBarVisibility.Hidden;

                int flags = 0;

                if (!ShowStatusBar)
                {
                    // Sticky immersive lets a swipe reveal the bars for a moment before they hide
                    // again.
                    flags |= (int)SystemUiFlags.LayoutHideNavigation | (int)SystemUiFlags.LayoutFullscreen;
                    flags |= (int)SystemUiFlags.LayoutStable;
                    flags |= (int)SystemUiFlags.ImmersiveSticky;
                    flags |= (int)SystemUiFlags.LayoutFullscreen;
                    flags |= (int)SystemUiFlags.Fullscreen;
                }

                if (!ShowNavigation)
                {
                    flags |= (int)SystemUiFlags.LayoutHideNavigation;
                    flags |= (int)SystemUiFlags.HideNavigation;
                }

                Window.DecorView.SystemUiVisibility = (StatusBarVisibility)flags;
                Window.DecorView.RequestLayout();
                Window.DecorView.Invalidate();
            }
        }

        /// <summary>
        /// The decor view starts at 0.4 opacity and its alpha rises over 500 ms.
        /// </summary>
        protected void EnterAnimation()
        {
            Window.DecorView.Alpha = 0.4f;
            Window.DecorView.Animate().AlphaBy(1f).SetDuration(500).Start();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The table is loaded before base.OnCreate so that string lookups work for the rest of
            // creation. The null check loads it once per activity instance.
            LoadStringsTable();

            base.OnCreate(savedInstanceState);

            // The language is fixed to Arabic, so the right-to-left backgrounds are always the
            // ones chosen here.
            UserLanguage = Language.Arabic;
            switch (UserLanguage)
            {
                case Language.Arabic:
                    title_bg = GetDrawable(Resource.Drawable.rainbow_horizontal_bg_rtl);
                    text_bg = GetDrawable(Resource.Drawable.rainbow_vertical_bg_rtl);
                    break;

                case Language.English:
                    title_bg = GetDrawable(Resource.Drawable.rainbow_horizontal_bg);
                    text_bg = GetDrawable(Resource.Drawable.rainbow_vertical_bg);
                    break;
            }

            EnableImmersiveMode();
            // Created last. InternetConnectionChanged depends on it existing.
            noInternetDlg = new NoInternetDialog(this);
        }
        private async void GetDataAAsync()
        {
            await GetDataAsync();
        }

        private DataTable stringsTable = null;

        private void LoadStringsTable()
        {
            if (stringsTable == null)
            {
                stringsTable = Helper.Data.SQLite.SelectAll("pe_data.db3", "Strings");
            }
        }

        private void ShareImageUri(Android.Net.Uri uri)
        {
            var sendIntent = new Intent();
            sendIntent.SetAction(Intent.ActionSend);
            sendIntent.SetType("image/png");
            sendIntent.PutExtra(Intent.ExtraStream, uri);
            sendIntent.PutExtra(Intent.ExtraText, ("{0} ، يمكنك تحميل التطبيق من هنا: https://play.google.com/store/apps/details?id=" + this.PackageName).Replace("{0}", GetStringValue("app_name")));
            sendIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
            StartActivity(Intent.CreateChooser(sendIntent, "مشاركة تطبيق {0}".Replace("{0}", GetStringValue("app_name"))));
        }

        /// <summary>
        /// Builds an inbox-style notification with one "- item." line per '#'-separated entry. Its
        /// action opens the web store page.
        /// </summary>
        private void ShowUpdates(string whatsNew)
        {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + this.PackageName));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

            // The request code comes from the current time in milliseconds, cast to int.
            PendingIntent pendingIntent = PendingIntent.GetActivity(this, (int)Android.Icu.Util.Calendar.Instance.TimeInMillis, intent, 0);

            NotificationCompat.InboxStyle inboxStyle = new NotificationCompat.InboxStyle();
            inboxStyle.SetBigContentTitle("يوجد إصدار جديد من خبير الدواجن");
            inboxStyle.AddLine("ما الجديد في هذا الإصدار؟");
            foreach (var item in whatsNew.Split("#"))
            {
                inboxStyle.AddLine("- " + item + ".");
            }
            inboxStyle.AddLine("اضغط رابط \"" + GetStringValue("update_app_now") + "\" لمعرفة المزيد.");
            inboxStyle.SetSummaryText(GetStringValue("new_update"));

            NotificationCompat.Builder notificationCompatBuilder = new NotificationCompat.Builder(this)
                .SetSmallIcon(Resource.Drawable.app_icon)
                .SetLargeIcon(Graphics.BitmapFromVectorDrawable(Resource.Drawable.app_icon, 100, 100))
                .SetContentTitle(GetStringValue("app_name"))
                .SetContentText(GetStringValue("app_name"))
                .SetAutoCancel(true)
                .SetDefaults(NotificationCompat.DefaultAll)
                .SetStyle(inboxStyle)
                .AddAction(Resource.Drawable.app_icon, GetStringValue("update_app_now"), pendingIntent);

            NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);

            // Android O and later need a channel. Creating a channel with an id that already
            // exists does not add a second one.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // Add notification channel if needeed.s
                string notifChannelId = "update_ch";
                NotificationChannel notificationChannel = new NotificationChannel(notifChannelId, "تحديث التطبيق", NotificationImportance.Default);
                notificationManager.CreateNotificationChannel(notificationChannel);
                notificationCompatBuilder.SetChannelId(notifChannelId);
            }

            // A fixed id of 0 means a new update notification replaces the earlier one instead of
            // stacking.
            notificationManager.Notify(0, notificationCompatBuilder.Build());
        }

        public enum Language
        {
            Arabic,
            English
        }

        /// <summary>
        /// Set in OnCreate to the background that matches the language's direction.
        /// </summary>
        public Drawable text_bg;
        public Drawable title_bg;
        /// <summary>
        /// Defaults to Arabic, the first enum member, even before OnCreate assigns it.
        /// </summary>
        public Language UserLanguage;
    }
}
