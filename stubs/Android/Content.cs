// Stand-in for Mono.Android's Android.Content, Android.Content.PM and Android.Content.Res: contexts, intents,
// resources from the app's Resources/ folder, assets from its Assets/ folder, package info from its manifest;
// and for the support library's FileProvider.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";

        public virtual Resources Resources => Resources.Instance;
        public AssetManager Assets => AssetManager.Instance;
        public string PackageName => Phone.PackageName;
        public PackageManager PackageManager => PackageManager.Instance;
        public Context ApplicationContext => Application.Context;
        public Java.IO.File CacheDir => new Java.IO.File(Directory.CreateDirectory(Path.Combine(Phone.DataFolder, "cache")).FullName);

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetText(int resId) => Resources.GetString(resId);
        public Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case NotificationService: return new NotificationManager();
                case InputMethodService: return new Views.InputMethods.InputMethodManager();
                default: return null;
            }
        }

        /// <summary>An intent for an activity of the app starts it on the looper; any other goes to another app.</summary>
        public virtual void StartActivity(Intent intent)
        {
            // Any intent without a component, other than one with market: or fb: data, is recorded
            // as handled even if no app could take it. Android throws ActivityNotFoundException
            // whenever nothing matches.
            if (intent.ComponentType != null)
            {
                Phone.Post(() => Phone.Launch(intent));
                return;
            }
            // No app-store app and no Facebook app on this phone.
            string scheme = intent.Data?.Scheme;
            if (scheme == "market" || scheme == "fb")
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            Phone.Intents.Add(intent);
        }
    }

    public class ContextWrapper : Context
    {
        public Context BaseContext { get; protected set; }
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public static class ContentResolver
    {
        public const string SchemeAndroidResource = "android.resource";
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        NoAnimation = 0x10000,
        NewTask = 0x10000000,
        ClearTask = 0x8000,
        MultipleTask = 0x8000000,
        NewDocument = 0x80000,
        GrantReadUriPermission = 1
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraCc = "android.intent.extra.CC";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent() { }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; private set; }
        public Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public Type ComponentType { get; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetData(Net.Uri data) { Data = data; return this; }
        /// <summary>
        /// Flags are ignored here, unlike on Android, where they change how the activity is
        /// launched and what URI permission the receiver is granted.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;
        public Intent SetFlags(ActivityFlags flags) => this;
        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, Java.Lang.Object value) { Extras[name] = value; return this; }

        /// <summary>
        /// A non-string extra comes back as its ToString here. Android returns null when the stored
        /// extra is not a string.
        /// </summary>
        public string GetStringExtra(string name) => Extras.TryGetValue(name, out var value) ? value?.ToString() : null;

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras[ExtraIntent] = target;
            chooser.Extras[ExtraTitle] = title;
            return chooser;
        }

        public override string ToString()
        {
            var parts = new List<string> { Action };
            if (Data != null) parts.Add(Data.ToString());
            if (Type != null) parts.Add(Type);
            foreach (var extra in Extras)
            {
                string value = extra.Value is string[] list ? string.Join(", ", list) : extra.Value?.ToString();
                parts.Add(extra.Key.Substring(extra.Key.LastIndexOf('.') + 1) + "=" + (extra.Value is Intent ? "[" + value + "]" : value));
            }
            return string.Join(" ", parts);
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, ScreenSize = 0x400 }

    [Flags]
    public enum PackageInfoFlags { MatchAll = 0x20000 }

    public class PackageInfo : Java.Lang.Object
    {
        public int VersionCode { get; internal set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public bool Enabled { get; internal set; }
    }

    /// <summary>Knows only this app: any other package is not installed.</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            Check(packageName);
            return new PackageInfo { VersionCode = Phone.VersionCode };
        }

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            Check(packageName);
            return new ApplicationInfo { Enabled = true };
        }

        static void Check(string packageName)
        {
            if (packageName != Phone.PackageName)
                throw new NameNotFoundException(packageName);
        }
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();

        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Phone.AppFolder, "Assets", fileName));
    }

    /// <summary>The app's resources: names and ids from its Resource class, values from Resources/.</summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        Dictionary<string, string> strings;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // defPackage is ignored and only the app's own Resource class is searched, so a name
            // that exists only among the platform's resources gives 0.
            var field = Phone.ResourceClass.GetNestedType(char.ToUpper(defType[0]) + defType.Substring(1))?.GetField(name);
            return field == null ? 0 : (int)field.GetValue(null);
        }

        FieldInfo Field(int id) => Phone.ResourceClass.GetNestedTypes()
            .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
            .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id)
            ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));

        public string GetResourceEntryName(int resid) => Field(resid).Name;
        public string GetResourceTypeName(int resid) => Field(resid).DeclaringType.Name.ToLowerInvariant();
        public string GetResourcePackageName(int resid) => Phone.PackageName;

        public string GetString(int id)
        {
            strings ??= XDocument.Load(Path.Combine(Phone.AppFolder, "Resources", "values", "strings.xml")).Root
                .Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            // Only the default values/strings.xml is read, whatever the locale. A known id with no
            // entry there throws KeyNotFoundException rather than Resources.NotFoundException as
            // on Android.
            return strings[GetResourceEntryName(id)];
        }

        public Drawable GetDrawable(int id)
        {
            string name = GetResourceEntryName(id);
            if (FindFile(name) == null)
                throw new NotFoundException("Drawable " + name);
            return new Drawable { Name = name };
        }

        /// <summary>The file of a drawable or mipmap resource.</summary>
        internal string FindFile(string name) => Directory.GetFiles(Path.Combine(Phone.AppFolder, "Resources"), name + ".*", SearchOption.AllDirectories)
            .FirstOrDefault(f => !f.Contains(Path.DirectorySeparatorChar + "layout"));

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}

namespace Android.Support.V4.Content
{
    /// <summary>content: addresses for the app's own files, by the roots that the manifest's provider names in its paths resource.</summary>
    public class FileProvider : Java.Lang.Object
    {
        public static Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
        {
            var provider = Phone.Manifest.Descendants("provider").FirstOrDefault(p => (string)p.Attribute(Views.Inflater.Ns + "authorities") == authority)
                ?? throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            string paths = ((string)provider.Element("meta-data").Attribute(Views.Inflater.Ns + "resource")).Replace("@xml/", "");
            // Only cache-path roots are read. Android's FileProvider also maps files-path,
            // external-path and its other root kinds.
            foreach (var root in XDocument.Load(Path.Combine(Phone.AppFolder, "Resources", "xml", paths + ".xml")).Root.Elements("cache-path"))
            {
                string folder = Path.GetFullPath(Path.Combine(context.CacheDir.AbsolutePath, (string)root.Attribute("path") ?? ""));
                string relative = Path.GetRelativePath(folder, file.AbsolutePath);
                if (relative.StartsWith(".."))
                    continue;
                var uri = new Net.Uri.Builder().Scheme("content").Authority(authority).AppendPath((string)root.Attribute("name"));
                foreach (string segment in relative.Split(Path.DirectorySeparatorChar))
                    uri.AppendPath(segment);
                return uri.Build();
            }
            throw new ArgumentException("Failed to find configured root that contains " + file.AbsolutePath);
        }
    }
}
