using Android.App;

namespace Android.Streams
{
    /// <summary>
    /// Media library functions
    /// </summary>
    public static class Media
    {
        /// <summary>
        /// Hand new files to the media scanner
        /// </summary>
        /// <param name="paths"></param>
        public static void Scan(string[] paths)
        {
            global::Android.Media.MediaScannerConnection.ScanFile(Application.Context, paths, null, null);
        }
    }
}
