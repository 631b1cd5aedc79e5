// The stand-in phone: the main looper, the activity stack, the app's files and data folder, and what the
// app hands to other apps (intents, notifications). Hosts (the launcher, the tests) drive it through here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android
{
    public static class Phone
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly LooperContext context = new LooperContext();
        static Thread looper;
        static int pending;
        internal static int operations;

        public static string AppFolder { get; private set; }
        public static string DataFolder { get; private set; }
        public static Type ResourceClass { get; private set; }
        public static string PackageName { get; private set; }
        public static int VersionCode { get; private set; }
        /// <summary>The app's manifest, read at the start.</summary>
        internal static System.Xml.Linq.XElement Manifest { get; private set; }

        /// <summary>The activity stack, top last.</summary>
        public static List<Activity> Activities { get; } = new List<Activity>();
        public static List<Dialog> Dialogs { get; } = new List<Dialog>();
        /// <summary>Intents meant for other apps (share, browser, mail, store).</summary>
        public static List<Intent> Intents { get; } = new List<Intent>();
        public static List<Notification> Notifications { get; } = new List<Notification>();
        /// <summary>Exceptions thrown on the looper: the app would have crashed.</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();
        /// <summary>While false, ads fail with the network error.</summary>
        public static bool Online { get; set; } = true;

        public static Activity Current => Activities.LastOrDefault();

        /// <summary>Starts the app of this assembly at its MainLauncher activity, on a fresh screen.</summary>
        public static void Start(Assembly app)
        {
            AppFolder = Path.GetDirectoryName(app.Location);
            DataFolder = Path.Combine(AppFolder, "data");
            // the app's HOME; .NET takes SpecialFolder.Personal for its Documents folder
            Directory.CreateDirectory(Path.Combine(DataFolder, "Documents"));
            Environment.SetEnvironmentVariable("HOME", DataFolder);
            var designer = app.GetCustomAttribute<Runtime.ResourceDesignerAttribute>();
            ResourceClass = app.GetType(designer.FullName, true);
            Manifest = System.Xml.Linq.XDocument.Load(Path.Combine(AppFolder, "Properties", "AndroidManifest.xml")).Root;
            PackageName = (string)Manifest.Attribute("package");
            VersionCode = (int)Manifest.Attribute(Inflater.Ns + "versionCode");
            if (looper == null)
            {
                looper = new Thread(Loop) { IsBackground = true, Name = "main" };
                looper.Start();
            }
            Invoke(() =>
            {
                Activities.Clear();
                Dialogs.Clear();
                Intents.Clear();
                Notifications.Clear();
                Errors.Clear();
                Online = true;
                Application.Context = new Application();
            });
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Application.Context.StartActivity(new Intent(Application.Context, launcher));
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Errors.Add(e);
                    Console.Error.WriteLine("app error: " + e);
                }
                finally
                {
                    Interlocked.Decrement(ref pending);
                }
            }
        }

        public static bool OnLooper => Thread.CurrentThread == looper;

        public static void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            queue.Add(action);
        }

        /// <summary>Runs the action on the looper and waits for it; its exception is thrown here.</summary>
        public static void Invoke(Action action)
        {
            if (OnLooper)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw error;
        }

        /// <summary>Waits until nothing is queued, no async operation of the app is open and no progress bar is filling.</summary>
        public static bool Settle(int timeoutMs = 15000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            int quiet = 0;
            while (DateTime.UtcNow < deadline)
            {
                quiet = Busy() ? 0 : quiet + 1;
                if (quiet >= 3)
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }

        static bool Busy()
        {
            if (Volatile.Read(ref pending) > 0 || Volatile.Read(ref operations) > 0)
                return true;
            bool filling = false;
            Invoke(() => filling = Shown(Current?.ContentView).OfType<ProgressBar>().Any(p => p.Progress < p.Max));
            return filling;
        }

        internal static void Launch(Intent intent)
        {
            var previous = Current;
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            Activities.Add(activity);
            activity.PerformCreate();
            if (previous != null && previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                Activities.Remove(previous);
            activity.OnWindowFocusChanged(true);
        }

        // ---- what a person does ----

        public static View Find(string idName)
        {
            int id = Application.Context.Resources.GetIdentifier(idName, "id", PackageName);
            var view = OpenDialog?.FindViewById(id) ?? Current?.FindViewById(id);
            return view ?? throw new ArgumentException("no view " + idName + " on this screen");
        }

        public static Dialog OpenDialog => Dialogs.LastOrDefault(d => d.IsShowing && d.Context == Current);

        public static string Tap(string idName)
        {
            string said = null;
            Invoke(() =>
            {
                var view = Find(idName);
                // a touch on a view that takes no clicks goes to the view around it that does
                while (!view.HasClickListeners && !(view is CompoundButton) && view.Parent != null)
                    view = view.Parent;
                // A tap on a CompoundButton only sets Checked to true and runs no click listener;
                // on Android a tap on a checked CheckBox or Switch clears it and runs the
                // listener, while a RadioButton stays checked.
                if (!view.Enabled)
                    said = idName + " is disabled";
                else if (view is CompoundButton button)
                    button.Checked = true;
                else
                    view.PerformClick();
            });
            return said;
        }

        public static void Type(string idName, string text) => Invoke(() => ((TextView)Find(idName)).Text = text);

        public static void Pick(string idName, int index) => Invoke(() => ((Spinner)Find(idName)).SetSelection(index));

        public static void Link(string idName, string url) => Invoke(() => ((WebView)Find(idName)).FollowLink(url));

        public static void Back() => Invoke(() => Current?.OnBackPressed());

        // ---- what a person sees ----

        public static IEnumerable<View> Shown(View root)
        {
            bool collapsed = root?.LayoutParameters?.Height == 0 && !(root.LayoutParameters is LinearLayout.LayoutParams { Weight: > 0 });
            if (root == null || root.Visibility != ViewStates.Visible || collapsed)
                yield break;
            yield return root;
            if (root is ViewGroup group)
                foreach (var child in group.Children.ToList())
                    foreach (var view in Shown(child))
                        yield return view;
        }

        /// <summary>The screen as text: the activity, its shown views with ids, an open dialog, then what is new for the user outside the app.</summary>
        public static string Describe(ref int notificationsSeen, ref int intentsSeen)
        {
            var text = new StringBuilder();
            int n = notificationsSeen, i = intentsSeen;
            Invoke(() =>
            {
                if (Current == null)
                {
                    text.AppendLine("(the app is closed)");
                    return;
                }
                text.AppendLine("== " + Current.GetType().Name + " ==");
                DescribeViews(Current.ContentView, text);
                if (OpenDialog != null)
                {
                    text.AppendLine("-- dialog --");
                    DescribeViews(OpenDialog.ContentView, text);
                }
                for (; n < Notifications.Count; n++)
                    text.AppendLine("notification: " + Notifications[n]);
                for (; i < Intents.Count; i++)
                    text.AppendLine("intent: " + Intents[i]);
            });
            notificationsSeen = n;
            intentsSeen = i;
            return text.ToString();
        }

        static void DescribeViews(View root, StringBuilder text)
        {
            foreach (var view in Shown(root))
            {
                string shown = view.Describe();
                if (view.Id == -1 || string.IsNullOrEmpty(shown))
                    continue;
                string name = Application.Context.Resources.GetResourceEntryName(view.Id);
                text.AppendLine(name + ": " + shown + (view.Enabled ? "" : " (disabled)"));
            }
        }

        class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Phone.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

            public override void OperationStarted() => Interlocked.Increment(ref operations);

            public override void OperationCompleted() => Interlocked.Decrement(ref operations);

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
