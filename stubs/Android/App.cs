// Stand-in for Mono.Android's Android.App and the support libraries' activities and notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : ContextWrapper
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : ContextWrapper
    {
        Window window;

        public Intent Intent { get; internal set; }
        public Window Window => window ??= new Window(this);
        public IWindowManager WindowManager { get; } = new WindowManagerImpl();
        public View CurrentFocus { get; internal set; }
        /// <summary>The root of the inflated content.</summary>
        public View ContentView { get; private set; }

        internal void PerformCreate() => OnCreate(null);

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual void OnContentChanged() { }

        public virtual void OnWindowFocusChanged(bool hasFocus) { }

        public virtual void OnBackPressed() => Finish();

        public void SetContentView(int layoutResID)
        {
            ContentView = Inflater.Inflate(this, layoutResID);
            OnContentChanged();
        }

        public View FindViewById(int id) => ContentView?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void Finish() => Phone.Post(() => Phone.Activities.Remove(this));

        /// <summary>
        /// Ignores both animations, whereas Android plays them in place of the default transition.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }

        public void RunOnUiThread(Action action)
        {
            if (Phone.OnLooper)
                action();
            else
                Phone.Post(action);
        }

        class WindowManagerImpl : IWindowManager
        {
            public Display DefaultDisplay { get; } = new Display();
        }
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public View ContentView { get; private set; }

        public void SetContentView(int layoutResID) => ContentView = Inflater.Inflate(Context, layoutResID);

        public View FindViewById(int id) => ContentView?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public virtual void Show()
        {
            IsShowing = true;
            if (!Phone.Dialogs.Contains(this))
                Phone.Dialogs.Add(this);
        }

        public virtual void Hide() => IsShowing = false;
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x8000000 }

    public class PendingIntent : Java.Lang.Object
    {
        public Intent Intent { get; private set; }

        /// <summary>
        /// requestCode and flags are ignored, and each call makes a new object. On Android,
        /// UpdateCurrent replaces the extras of a matching PendingIntent that already exists.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// Name and importance are dropped. Android keeps them and shows the name in the app's
        /// notification settings.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }

        public string Id { get; }
    }

    /// <summary>A posted notification as the user sees it.</summary>
    public class Notification : Java.Lang.Object
    {
        public string ContentTitle { get; internal set; }
        public string ChannelId { get; internal set; }
        public string BigContentTitle { get; internal set; }
        public string SummaryText { get; internal set; }
        public List<string> Lines { get; } = new List<string>();
        public List<(string Title, PendingIntent Intent)> Actions { get; } = new List<(string, PendingIntent)>();

        public override string ToString() => string.Join(" | ", new[] { ContentTitle, BigContentTitle }.Concat(Lines).Append(SummaryText)
            .Concat(Actions.Select(a => "[" + a.Title + " -> " + a.Intent.Intent.Data + "]")).Where(s => s != null));
    }

    public class NotificationManager : Java.Lang.Object
    {
        static readonly HashSet<string> channels = new HashSet<string>();

        public void CreateNotificationChannel(NotificationChannel channel) => channels.Add(channel.Id);

        /// <summary>Posts the notification; on Android 8 and up one without a created channel is dropped.</summary>
        public void Notify(int id, Notification notification)
        {
            // The id is ignored, so notifying twice with one id adds two entries. Android instead
            // replaces the notification posted under that id.
            if (channels.Contains(notification.ChannelId))
                Phone.Notifications.Add(notification);
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity { }
}

namespace Android.Support.V4.App
{
    using Android.App;

    public static class NotificationCompat
    {
        public const int DefaultAll = -1;

        public abstract class Style : Java.Lang.Object
        {
            internal abstract void Apply(Notification notification);
        }

        public class InboxStyle : Style
        {
            string title, summary;
            readonly List<string> lines = new List<string>();

            public InboxStyle SetBigContentTitle(string title) { this.title = title; return this; }
            public InboxStyle AddLine(string line) { lines.Add(line); return this; }
            public InboxStyle SetSummaryText(string summary) { this.summary = summary; return this; }

            internal override void Apply(Notification notification)
            {
                notification.BigContentTitle = title;
                notification.SummaryText = summary;
                notification.Lines.AddRange(lines);
            }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();
            Style style;

            public Builder(Android.Content.Context context) { }

            /// <summary>
            /// The icon setters, SetContentText, SetAutoCancel and SetDefaults record nothing, so
            /// the built notification lacks what Android would show or do for them.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetLargeIcon(Bitmap icon) => this;
            public Builder SetContentTitle(string title) { notification.ContentTitle = title; return this; }
            public Builder SetContentText(string text) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetDefaults(int defaults) => this;
            public Builder SetStyle(Style style) { this.style = style; return this; }
            public Builder SetChannelId(string channelId) { notification.ChannelId = channelId; return this; }

            public Builder AddAction(int icon, string title, PendingIntent intent)
            {
                notification.Actions.Add((title, intent));
                return this;
            }

            public Notification Build()
            {
                style?.Apply(notification);
                return notification;
            }
        }
    }
}
