/*
 * Loads a Typeface from an asset font path. The bold font's path is kept in a shared static field.
 */
using Android.Content;
using Android.Graphics;

namespace IxviVel.Helper
{
    class Fonts
    {
        public static string DroidKufiBold = "fonts/DroidKufi-Bold.ttf";
        public static Typeface GetTypeface(Context context, string font)
        {
            return Typeface.CreateFromAsset(context.Assets, font);
        }

    }
}
