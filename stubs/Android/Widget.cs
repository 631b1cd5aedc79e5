// Stand-in for Mono.Android's Android.Widget, Android.Text, Android.Webkit and the support library's
// Android.Support.V7.Widget: the app's views, holding text and state; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public float Weight { get; set; }
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);
    }

    public class TextView : View
    {
        string text = "";
        IInputFilter[] filters = new IInputFilter[0];

        public TextView(Context context) : base(context) { }

        public Typeface Typeface { get; set; }
        public ITransformationMethod TransformationMethod { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>Setting the text, by a person or by the app, runs the filters and tells the watchers.</summary>
        public string Text
        {
            get => text;
            set
            {
                SetTextQuietly(filters.Aggregate(value ?? "", (t, f) => f.Filter(t)));
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        internal void SetTextQuietly(string value) => text = value;

        public void SetFilters(IInputFilter[] filters) => this.filters = filters;

        public override string Describe() => Text;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public override string Describe() => "[" + Text + "]";
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }

        public override string Describe() => "<" + Text + ">";
    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context) { }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (value == isChecked)
                    return;
                isChecked = value;
                // Only a change to true inside a RadioGroup tells anyone: the button has no
                // CheckedChange event of its own, though Android's CompoundButton raises one on
                // every change.
                if (value && Parent is RadioGroup group)
                    group.OnChildChecked(this);
            }
        }

        internal void SetCheckedQuietly(bool value) => isChecked = value;

        public override string Describe() => (Checked ? "(x) " : "( ) ") + Text;
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal void OnChildChecked(CompoundButton button)
        {
            // Any CompoundButton child is cleared here, where Android's RadioGroup only manages
            // its RadioButton children.
            foreach (var other in Children.OfType<CompoundButton>().Where(b => b != button))
                other.SetCheckedQuietly(false);
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(button.Id));
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }

        /// <summary>
        /// Kept as given: Android's ProgressBar clamps Progress to the range up to Max, and this
        /// stub does not.
        /// </summary>
        public int Progress { get; set; }
        public int Max { get; set; } = 100;

        public override string Describe() => Progress + "/" + Max;
    }

    public interface ISpinnerAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
    }

    public class ArrayAdapter<T> : Java.Lang.Object, ISpinnerAdapter
    {
        readonly T[] objects;

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects)
        {
            this.objects = objects;
        }

        public int Count => objects.Length;

        public Java.Lang.Object GetItem(int position) => new Java.Lang.Object(objects[position]);
    }

    public class Spinner : View
    {
        public Spinner(Context context) : base(context) { }

        public ISpinnerAdapter Adapter { get; set; }
        /// <summary>
        /// Stays 0 with no adapter or an empty one, and is not reset when Adapter changes; Android
        /// gives -1 when nothing is selected and selects item 0 again on a new adapter.
        /// </summary>
        public int SelectedItemPosition { get; private set; }
        public Java.Lang.Object SelectedItem => Adapter == null || Adapter.Count == 0 ? null : Adapter.GetItem(SelectedItemPosition);

        public void SetSelection(int position)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count)
                throw new ArgumentOutOfRangeException(nameof(position));
            SelectedItemPosition = position;
        }

        public override string Describe() => "{" + SelectedItem + "}";
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs { }

    public interface IInputFilter
    {
        string Filter(string text);
    }

    /// <summary>Keeps at most Max characters.</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max)
        {
            Max = max;
        }

        public int Max { get; }

        public string Filter(string text) => text.Length > Max ? text.Substring(0, Max) : text;
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod { }

    public class SingleLineTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static SingleLineTransformationMethod Instance { get; } = new SingleLineTransformationMethod();
    }
}

namespace Android.Text.Style
{
    public class CharacterStyle : Java.Lang.Object { }
}

namespace Android.Support.V7.Widget
{
    using Android.Widget;

    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context) { }
    }

    public class AppCompatSpinner : Spinner
    {
        public AppCompatSpinner(Context context) : base(context) { }
    }

    public class LinearLayoutCompat : ViewGroup
    {
        public LinearLayoutCompat(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);
    }
}

namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest
    {
        Net.Uri Url { get; }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        /// <summary>False: the WebView loads the link itself.</summary>
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
    }

    /// <summary>A WebView without a renderer or script engine: it holds the page's HTML and follows links through its client.</summary>
    public class WebView : View
    {
        WebViewClient client;

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Data { get; private set; } = "";

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Data = data ?? "";
        }

        public void Reload() { }

        public void SetWebViewClient(WebViewClient client) => this.client = client;

        /// <summary>With no script engine, every script is answered, later on the looper, with the page's HTML as a JSON string.</summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback) =>
            Phone.Post(() => resultCallback?.OnReceiveValue(JsonSerializer.Serialize(Data)));

        /// <summary>A person following a link on the page: the client decides; otherwise the page goes to the link.</summary>
        public void FollowLink(string url)
        {
            // When the client does not take the link, the page becomes empty with the link only as
            // history; nothing is fetched, where Android's WebView would load the address.
            if (client?.ShouldOverrideUrlLoading(this, new Request(Net.Uri.Parse(url))) != true)
                LoadDataWithBaseURL(null, "", "text/html", "utf-8", url);
        }

        /// <summary>The page's text without its tags, styles and scripts; a link shows its address.</summary>
        public string PageText => WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(Regex.Replace(Regex.Replace(Data,
            @"<a\s[^>]*href=""([^""]*)""[^>]*>(.*?)</a>", "$2 ($1)", RegexOptions.Singleline | RegexOptions.IgnoreCase),
            @"<(style|script)[^>]*>.*?</\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase), "<[^>]*>", " "), @"\s+", " ")).Trim();

        public override string Describe() => PageText;

        class Request : IWebResourceRequest
        {
            public Request(Net.Uri url)
            {
                Url = url;
            }

            public Net.Uri Url { get; }
        }
    }
}
