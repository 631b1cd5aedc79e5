using Android.Content;
using Android.Widget;

namespace IxviVel.Views
{
    /// <summary>
    /// Spinner adapter of plain text items
    /// </summary>
    public class SpinnerAdapter : ArrayAdapter<string>
    {
        /// <summary>
        /// Adds nothing to ArrayAdapter; each string shows in the textViewResourceId view.
        /// </summary>
        public SpinnerAdapter(Context context, int textViewResourceId, string[] objects) : base(context, textViewResourceId, objects)
        {
        }
    }
}
