using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace IxviVel.Helper
{
    /// <summary>
    /// Colour and bitmap functions
    /// </summary>
    public static class Graphics
    {
        /// <summary>
        /// Color as #RRGGBB for html
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static string AndroidColorToHex(Color color)
        {
            // Alpha is dropped. For example, ARGB (128, 255, 0, 16) gives "#FF0010".
            return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }
        /// <summary>
        /// Draw a (vector) drawable into a new bitmap
        /// </summary>
        /// <param name="drawableId"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Bitmap BitmapFromVectorDrawable(int drawableId, int width, int height)
        {
            // The drawable is stretched to width by height regardless of its intrinsic size, so a
            // 100 by 100 call always yields a 100 by 100 bitmap.
            Drawable drawable = Application.Context.GetDrawable(drawableId);
            Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
            drawable.Draw(canvas);
            return bitmap;
        }
    }
}
