/*
 * Networking and WebView helpers shared by the activities. They include a connectivity probe that
 * caches its result in a static flag, and a bridge that runs JavaScript in a WebView on the UI
 * thread and hands the result back as a Task. A WebViewClient turns special link schemes into
 * in-app HTML, a social-page intent or an email composer. ServerUri lets the POULTRY_EXPERT_SERVER
 * environment variable redirect the fixed addresses fetched here and in the activities. Context
 * unwrapping and the long-tap blocker support the client and the layout code.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using Java.Lang;
using Mono.Data.Sqlite;
using System;
using System.Data;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using IxviVel.PoultryExpert;

namespace IxviVel.Helper
{
    /// <summary>
    /// Internet checker and browser functions
    /// </summary>
    public partial class Web
    {
        /// <summary>
        /// Load Facebook Page Url
        /// </summary>
        /// <param name="context"></param>
        /// <param name="pageId"></param>
        /// <returns></returns>
        public static string GetFacebookPageURL(Context context, string pageId)
        {
            // Prefers a deep link into the native app when its package is found and enabled. Any
            // lookup failure, such as the package being absent, falls back to the web address.
            string FACEBOOK_URL = "https://www.facebook.com/" + pageId;

            PackageManager packageManager = context.PackageManager;

            try
            {
                int versionCode = packageManager.GetPackageInfo("com.facebook.katana", 0).VersionCode;
                if (packageManager.GetApplicationInfo("com.facebook.katana", 0).Enabled)
                {
                    return "fb://page/" + pageId;
                }

                return FACEBOOK_URL;
            }
            catch (System.Exception)
            {
                return FACEBOOK_URL;
            }

        }
        /// <summary>
        /// Activity of a context (a view's context may wrap it)
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static Activity GetActivity(Context context)
        {
            // Walks down ContextWrapper layers until an Activity appears. It returns null when the
            // chain ends in a context that is not an activity.
            while (!(context is Activity) && context is ContextWrapper wrapper)
                context = wrapper.BaseContext;
            return context as Activity;
        }
        /// <summary>
        /// Address of the app's server: POULTRY_EXPERT_SERVER, when set, replaces the scheme, host and port of the fixed address
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static System.Uri ServerUri(string address)
        {
            string server = System.Environment.GetEnvironmentVariable("POULTRY_EXPERT_SERVER");
            if (string.IsNullOrWhiteSpace(server))
                return new System.Uri(address);
            // Only the path and query of address are kept and resolved against the override, so
            // the override supplies the scheme, host and port. Because PathAndQuery starts with
            // '/', any path in the override is replaced as well.
            return new System.Uri(new System.Uri(server), new System.Uri(address).PathAndQuery);
        }
        /// <summary>
        /// New EMAIL Intent to send email
        /// </summary>
        /// <param name="context"></param>
        /// <param name="address"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="cc"></param>
        /// <returns></returns>
        private static Intent newEmailIntent(Context context, string address,
                                                                                string subject, string body, string cc)
        {
            Intent intent = new Intent(Intent.ActionSend);
            intent.PutExtra(Intent.ExtraEmail, new string[] { address });
            intent.PutExtra(Intent.ExtraText, body);
            intent.PutExtra(Intent.ExtraSubject, subject);
            // A null cc leaves the extra as null rather than an empty array.
            intent.PutExtra(Intent.ExtraCc, cc == null ? null : new string[] { cc });
            intent.SetType("message/rfc822"  /*MIME TYPE*/);
            return intent;
        }
        /// <summary>
        /// Function to check Internet connection
        /// </summary>
        static bool internetConnected;

        /// <summary>
        /// Every read runs a fresh network probe and blocks until it finishes, then returns the
        /// flag. The setter only overwrites the cached flag, and the next read replaces it.
        /// </summary>
        public static bool InternetConnected 
        { 
            get
            {
                CheckNet();
                return internetConnected;
            }
            set
            {
                internetConnected = value;
            }
        }
        static void CheckNet()
        {
            Task.Run(CheckNetAsync).Wait();
            
        }
        public async static System.Threading.Tasks.Task CheckNetAsync()
        {
            
            try
            {
               
                using var client = new HttpClient();
               // Success means any HTTP response whose body could be read, whatever its status
               // code. Only exceptions, such as having no network, set the flag to false.
               await (await client.GetAsync(ServerUri("https://www.google.com"))).Content.ReadAsStringAsync();
                
                    internetConnected = true;
                
                
            }
            catch (System.Exception)
            {
               
                    internetConnected = false;
                
                
            }
            
        }
        public static class JavaScript
        {

            public async static Task<string> EvaluateJavascript(Activity activity, WebView webView, string javaScript, bool unescape = false)
            {
                webView.Settings.JavaScriptEnabled = true;
                // JavaScript is switched on for the view before evaluation. The script runs on the
                // UI thread, and its callback stores the result and signals the event. The awaited
                // task waits on a pool thread for that signal, so the caller resumes with the
                // JSON-encoded result, or with its unescaped form when unescape is true.
                System.Threading.ManualResetEvent reset = new System.Threading.ManualResetEvent(false);
                string response = string.Empty;
                activity.RunOnUiThread(() => 
                    webView.EvaluateJavascript(javaScript, new JavascriptResult(r => 
                    {
                        response = r;
                        reset.Set();
                    }) { UnEscape = unescape }));
                await Task.Factory.StartNew(() =>
                {
                    reset.WaitOne();
                });
                return response;
            }
            public class JavascriptResult : Java.Lang.Object, IValueCallback
            {
                public bool UnEscape { get; set; } = false;
                private System.Action<string> _callback;
                public JavascriptResult(System.Action<string> callback)
                {
                    _callback = callback;
                }
                public void OnReceiveValue(Java.Lang.Object result)
                {
                    var response = result.ToString();
                    if (UnEscape)
                    {
                        try
                        {
                            response = Regex.Unescape(response);
                            response = Encoding.UTF8.GetString(Encoding.Convert(Encoding.Unicode, Encoding.UTF8, Encoding.Unicode.GetBytes(response)));
                            response = response.Replace("\"", "");
                        }
                        catch
                        {
                            response = result.ToString();
                        }
                    }
                    _callback?.Invoke(response);
                }
            }
        }
        public class ControlledWebViewClient : WebViewClient
        {
            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                if (request.Url.Scheme.ToLower().Equals("info") && request.Url.Host.ToLower().Equals("why_ads"))
                {
                   var text =((BaseActivity)GetActivity(view.Context)).GetStringValue("why_ads");
                    view.LoadDataWithBaseURL(null, text, "text/html; charset=utf-8", "utf-8", null);
                    return true;
                }
                if (request.Url.Scheme.ToLower().Equals("fb") && request.Url.Host.ToLower().Equals("poultryexpertapp"))
                {
                    var intent = new Intent(Intent.ActionView);
                    string pageUrl = GetFacebookPageURL(view.Context, "100000000000000");
                    intent.SetData(Android.Net.Uri.Parse(pageUrl));
                    view.Context.StartActivity(intent);
                    return true;
                }
                if (request.Url.ToString().ToLower().StartsWith("mailto:"))
                {
                    MailTo mailTo = MailTo.Parse(request.Url.ToString());
                    Intent intent = newEmailIntent(view.Context, mailTo.To, mailTo.Subject, mailTo.Body, mailTo.Cc);
                    view.Context.StartActivity(intent);
                    view.Reload();
                    return true;
                }

                return base.ShouldOverrideUrlLoading(view, request);
            }
        }
        public class WebviewLongTapProtector : Java.Lang.Object, Android.Views.View.IOnLongClickListener
        {
            public bool OnLongClick(View v)
            {
                // Returning true consumes the long press, so the view's own long-press handling
                // does not run.
                return true;
            }
        }

    }
}
