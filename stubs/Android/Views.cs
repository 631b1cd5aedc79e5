// Stand-in for Mono.Android's Android.Views, Android.Util and Android.OS: views, their layout parameters, the
// window and display of a fixed phone screen, and the layout inflater that reads the app's Resources/layout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum LayerType { None = 0, Software = 1, Hardware = 2 }

    public enum LayoutDirection { Ltr = 0, Rtl = 1 }

    public enum TextDirection { Ltr = 3, Rtl = 4 }

    public enum TextAlignment { TextStart = 2, TextEnd = 3 }

    public enum StatusBarVisibility { Visible = 0, Hidden = 1 }

    [Flags]
    public enum SystemUiFlags
    {
        Fullscreen = 4, HideNavigation = 2, LayoutStable = 256, LayoutHideNavigation = 512,
        LayoutFullscreen = 1024, ImmersiveSticky = 4096
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        /// <summary>The inflater sets the layout's attributes on the view.</summary>
        public View(Context context, IAttributeSet attrs) : this(context) { }

        public interface IOnLongClickListener
        {
            bool OnLongClick(View v);
        }

        public Context Context { get; }
        public Content.Res.Resources Resources => Context.Resources;
        public int Id { get; set; } = -1; // View.NO_ID, as on Android, so FindViewById(0) finds nothing
        public ViewGroup Parent { get; internal set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; } = true;
        public bool LongClickable { get; set; } = true;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }
        public float Alpha { get; set; } = 1;
        public int ScrollY { get; set; }
        /// <summary>
        /// Android's Width is the laid-out size in pixels; here it is the layout parameter, so
        /// MatchParent and WrapContent give 0.
        /// </summary>
        public int Width => LayoutParameters?.Width > 0 ? LayoutParameters.Width : 0;
        public int Height => LayoutParameters?.Height > 0 ? LayoutParameters.Height : 0;
        /// <summary>
        /// Android's Bottom is the view's top plus its height within the parent; here it equals
        /// Height, as if every view sat at the parent's top.
        /// </summary>
        public int Bottom => Height;
        public LayoutDirection LayoutDirection { get; set; }
        public TextDirection TextDirection { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public IBinder WindowToken { get; } = new Binder();

        public event EventHandler Click;

        internal bool HasClickListeners => Click != null;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public bool Post(Action action)
        {
            Phone.Post(action);
            return true;
        }

        public bool RequestFocus()
        {
            if (Context is Activity activity)
                activity.CurrentFocus = this;
            return true;
        }

        public void RequestLayout() { }

        /// <summary>Nothing is rendered on the stand-in phone.</summary>
        public void Invalidate() { }

        protected virtual void OnDraw(Canvas canvas) { }

        /// <summary>
        /// Android replaces the background with a colour drawable; here Background is left
        /// unchanged.
        /// </summary>
        public void SetBackgroundColor(Color color) { }

        public void SetLayerType(LayerType layerType, Paint paint) { }

        /// <summary>
        /// The listener is dropped, so unlike on Android no long click ever reaches it.
        /// </summary>
        public void SetOnLongClickListener(IOnLongClickListener listener) { }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        public virtual View FindViewById(int id) => Id == id ? this : null;

        /// <summary>What a person reads on this view, or null for a plain container.</summary>
        public virtual string Describe() => null;
    }

    /// <summary>Animations end at once on the stand-in phone.</summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        float alphaBy;

        internal ViewPropertyAnimator(View view)
        {
            this.view = view;
        }

        public ViewPropertyAnimator AlphaBy(float value) { alphaBy += value; return this; }
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public void Start() => view.Alpha = Math.Min(1, view.Alpha + alphaBy);
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }

        public List<View> Children { get; } = new List<View>();

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
        }

        /// <summary>The layout parameters this group gives its children.</summary>
        internal virtual LayoutParams GenerateLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        public void AddView(View child, int index)
        {
            child.Parent = this;
            // Android throws when the child already has a parent; here the child is inserted
            // again.
            Children.Insert(index < 0 ? Children.Count : index, child);
        }

        /// <summary>
        /// Android clears each removed child's Parent; here it keeps pointing at this group.
        /// </summary>
        public void RemoveAllViews() => Children.Clear();

        public override View FindViewById(int id) => base.FindViewById(id) ?? Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            DecorView = new Widget.FrameLayout(context);
        }

        public View DecorView { get; }
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(DisplayMetrics outMetrics) { }
    }

    /// <summary>Builds views from the app's Resources/layout XML.</summary>
    internal static class Inflater
    {
        internal static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Type> types = typeof(View).Assembly.GetTypes()
            .Where(t => typeof(View).IsAssignableFrom(t) && t.Namespace is "Android.Views" or "Android.Widget" or "Android.Webkit")
            .ToDictionary(t => t.Name);

        internal static View Inflate(Context context, int layoutId)
        {
            string name = context.Resources.GetResourceEntryName(layoutId);
            var root = XDocument.Load(Path.Combine(Phone.AppFolder, "Resources", "layout", name + ".xml")).Root;
            var frame = new Widget.FrameLayout(context);
            return Build(context, root, frame);
        }

        static View Build(Context context, XElement element, ViewGroup parent)
        {
            string tag = element.Name.LocalName;
            var type = types.GetValueOrDefault(tag) ?? AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetTypes().FirstOrDefault(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase)))
                .FirstOrDefault(t => t != null) ?? throw new InflateException("no view class " + tag);
            var view = (View)(type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) }) != null
                ? Activator.CreateInstance(type, context, null)
                : Activator.CreateInstance(type, context));
            string Attr(string attribute) => (string)element.Attribute(Ns + attribute);
            view.LayoutParameters = parent.GenerateLayoutParams(Size(context, Attr("layout_width")), Size(context, Attr("layout_height")));
            if (view.LayoutParameters is Widget.LinearLayout.LayoutParams weighted && Attr("layout_weight") is string weight)
                weighted.Weight = float.Parse(weight, System.Globalization.CultureInfo.InvariantCulture);
            if (Attr("id") is string id)
                view.Id = context.Resources.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "id", Phone.PackageName);
            if (Attr("visibility") is string visibility)
                view.Visibility = Enum.Parse<ViewStates>(visibility, true);
            if (view is Widget.TextView text && Attr("text") is string value)
                text.SetTextQuietly(value.StartsWith("@string/") ? context.Resources.GetString(context.Resources.GetIdentifier(value.Substring(8), "string", null)) : value);
            if (view is Widget.CompoundButton button && Attr("checked") == "true")
                button.SetCheckedQuietly(true);
            parent.AddView(view, -1);
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    Build(context, child, group);
            return view;
        }

        static int Size(Context context, string size)
        {
            if (size == null || size == "wrap_content")
                return ViewGroup.LayoutParams.WrapContent;
            if (size == "match_parent" || size == "fill_parent")
                return ViewGroup.LayoutParams.MatchParent;
            float dp = float.Parse(size.Replace("dip", "").Replace("dp", "").Replace("px", ""), System.Globalization.CultureInfo.InvariantCulture);
            return size.EndsWith("px") ? (int)dp : (int)(dp * context.Resources.DisplayMetrics.Density);
        }
    }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message) { }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0 }

    /// <summary>There is no soft keyboard on the stand-in phone.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}

namespace Android.Util
{
    public interface IAttributeSet { }

    /// <summary>The fixed screen of the stand-in phone: 1080 x 1920 pixels at 3 pixels a dp.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; } = 3f;
        public int WidthPixels { get; } = 1080;
        public int HeightPixels { get; } = 1920;
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public interface IBinder { }

    public class Binder : Java.Lang.Object, IBinder { }

    public enum BuildVersionCodes { Kitkat = 19, O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class SystemClock
    {
        /// <summary>Milliseconds since the machine started, as a phone counts from boot.</summary>
        public static long ElapsedRealtime() => Environment.TickCount64;
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.Icu.Util
{
    public class Calendar : Java.Lang.Object
    {
        public static Calendar Instance => new Calendar();

        public long TimeInMillis { get; } = DateTimeOffset.Now.ToUnixTimeMilliseconds();
    }
}
