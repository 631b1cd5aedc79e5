using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using System.IO;
using System.Threading.Tasks;
using IxviVel.PoultryExpert;
namespace IxviVel.Helper
{
    /// <summary>
    /// Functions to design layout for activities
    /// </summary>
    public static class Layout
    {
        /// <summary>
        /// Clear webview content, makes it transparent & enable/disable long tap
        /// </summary>
        /// <param name="webv"></param>
        public static void ClearWebView(WebView webv, string text = "")
        {
            // The default empty text blanks the view. The hardware layer is set before loading.
            webv.SetLayerType(LayerType.Hardware, null);
            webv.LoadDataWithBaseURL(null, text, "text/html; charset=utf-8", "utf-8", null);
            webv.SetBackgroundColor(Color.Transparent);
            webv.SetOnLongClickListener(new Web.WebviewLongTapProtector()); // == DISABLED == //
            webv.LongClickable = false;
        }
        /// <summary>
        /// Copy asset file to a target file using File Path
        /// </summary>
        /// <param name="SourceFilePath"></param>
        /// <param name="ToFilePath"></param>
        public static void CopyAssetTo(string SourceFilePath, string ToFilePath)
        {
            // The stream overload closes this FileStream.
            CopyAssetTo(new FileStream(SourceFilePath, FileMode.Open), ToFilePath);
        }
        /// <summary>
        /// Copy asset file to a target file using Stream
        /// </summary>
        /// <param name="SourceStream"></param>
        /// <param name="ToFilePath"></param>
        public static void CopyAssetTo(Stream SourceStream, string ToFilePath)
        {
            // Copies in 2048-byte chunks, overwriting the target. Disposing the reader also closes
            // SourceStream.
            using (BinaryReader reader = new BinaryReader(SourceStream))
            {
                using (BinaryWriter writer = new BinaryWriter(new FileStream(ToFilePath, FileMode.Create)))
                {
                    byte[] buffer = new byte[2048];
                    int length = 0;
                    while ((length = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        writer.Write(buffer, 0, length);
                    }
                }
            }
            SourceStream.Close();
            Android.Media.MediaScannerConnection.ScanFile(Application.Context, new[] { ToFilePath }, null, null);
        }
        /// <summary>
        /// Function to convert dp into pixels
        /// </summary>
        /// <param name="dp"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static float DpToPixels(float dp, Context context)
        {
            // For example, 120 dp at density 2.0 gives 240 px.
            return dp * context.Resources.DisplayMetrics.Density;
        }

        /// <summary>
        /// Hide soft keyboard
        /// </summary>
        /// <param name="activity"></param>
        public static void HideKeyboard(Activity activity)
        {
            var inputManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);

            // check if no view has focus:
            var currentFocusedView = activity.CurrentFocus;
            if (currentFocusedView == null)
                currentFocusedView = new View(activity);
            inputManager.HideSoftInputFromWindow(currentFocusedView.WindowToken, 0);
        }

        /// <summary>
        /// Function to convert pixels into dp
        /// </summary>
        /// <param name="px"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static float PixelsToDp(float px, Context context)
        {
            // For example, 300 px at density 2.5 gives 120 dp.
            return px / context.Resources.DisplayMetrics.Density;
        }
        /// <summary>
        /// Function to get device display height in pixels
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static int ScreenHeight(Context context)
        {
            // The context must be an Activity, or the cast throws. The result is the default
            // display height in pixels.
            var metrics = new DisplayMetrics();
            ((Activity)context).WindowManager.DefaultDisplay.GetMetrics(metrics);
            return metrics.HeightPixels;
        }
        /// <summary>
        /// Function to get device display width in pixels
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static int ScreenWidth(Context context)
        {
            // The context must be an Activity, or the cast throws. The result is the default
            // display width in pixels.
            var metrics = new DisplayMetrics();
            ((Activity)context).WindowManager.DefaultDisplay.GetMetrics(metrics);
            return metrics.WidthPixels;
        }
        /// <summary>
        /// Set an animated SVG image to a Web View
        /// </summary>
        /// <param name="webv"></param>
        /// <param name="svg_asset"></param>
        /// <param name="flip"></param>
        /// <param name="clearBeforeApply"></param>
        /// <param name="width"></param>
        public async static Task SetImageToWebViewAsync(BaseActivity activity, WebView webv, string svg_asset, bool flip = false, bool clearBeforeApply = false, int width = 71)
        {
            // Reads the page HTML first and skips reloading when it already contains svg_asset, so
            // a repeated call keeps the running animation. The "ani_svg" template has its
            // "svgname", "71px" and "scaleX(1);" text replaced. For example, width 48 turns "71px"
            // into "48px".
            if (clearBeforeApply)
                ClearWebView(webv);
            webv.SetLayerType(LayerType.Hardware, null);
            var check_exists = "(function(){return window.document.documentElement.innerHTML})();";
            string res = await Web.JavaScript.EvaluateJavascript(activity, webv, check_exists);
            if (!res.Contains(svg_asset))
            {
                string html = activity.GetStringValue("ani_svg").Replace("svgname", svg_asset);
                html = html.Replace("71px", width + "px");
                if (flip)
                {
                    html = html.Replace("transform: scaleX(1);", "transform: scaleX(-1)");
                }
                // The base URL points at the bundled images folder, so the relative SVG name in
                // the template resolves to an asset file.
                webv.LoadDataWithBaseURL("file:///android_asset/images/", html, "text/html; charset=utf-8", "utf-8", null);
                webv.SetBackgroundColor(Color.Transparent);
                webv.SetOnLongClickListener(new Web.WebviewLongTapProtector()); // == DISABLED == //
                webv.LongClickable = false;
            }
        }
        /// <summary>
        /// Resize views as a percentage to device height and width
        /// </summary>
        /// <param name="context"></param>
        /// <param name="viewGroup"></param>
        /// <param name="percentageLeft"></param>
        /// <param name="percentageTop"></param>
        /// <param name="percentageWidth"></param>
        /// <param name="percentageHeight"></param>
        public static void SetViewGroupPercentageBounds(Context context, ViewGroup viewGroup, float percentageLeft, float percentageTop, float percentageWidth, float percentageHeight)
        {
            // Each fraction is clamped to the range 0 to 1, so 1.3 becomes 1 and -0.2 becomes 0.
            percentageLeft = System.Math.Min(System.Math.Max(percentageLeft, 0), 1);
            percentageTop = System.Math.Min(System.Math.Max(percentageTop, 0), 1);
            percentageWidth = System.Math.Min(System.Math.Max(percentageWidth, 0), 1);
            percentageHeight = System.Math.Min(System.Math.Max(percentageHeight, 0), 1);

            // The parent must supply MarginLayoutParams, or the cast throws.
            ViewGroup.MarginLayoutParams parameters = (ViewGroup.MarginLayoutParams)viewGroup.LayoutParameters;
            parameters.LeftMargin = (int)(ScreenWidth(context) * percentageLeft);
            parameters.TopMargin = (int)(ScreenWidth(context) * percentageTop);
            parameters.Width = (int)(ScreenWidth(context) * percentageWidth);
            parameters.Height = (int)(ScreenWidth(context) * percentageHeight);
            viewGroup.LayoutParameters = parameters;
            viewGroup.RequestLayout();
        }
        /// <summary>
        /// Set Margin Top to views as a percentage to device height
        /// </summary>
        /// <param name="context"></param>
        /// <param name="viewGroup"></param>
        /// <param name="pY"></param>
        public static void SetViewGroupPercentageMarginTop(Context context, ViewGroup viewGroup, float pY)
        {
            // Clamped to the range 0 to 1. For example, 0.25 on a 2000 px tall screen gives a 500
            // px top margin. Assigning LayoutParameters requests a new layout by itself.
            pY = System.Math.Min(System.Math.Max(pY, 0), 1);

            ViewGroup.MarginLayoutParams parameters = (ViewGroup.MarginLayoutParams)viewGroup.LayoutParameters;
            parameters.TopMargin = (int)(ScreenHeight(context) * pY);
            viewGroup.LayoutParameters = parameters;
        }
    }
}
