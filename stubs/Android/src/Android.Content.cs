// Stand-in for Mono.Android's Android.Content namespace (android.content): Context and its wrappers, a
// working Intent with extras, BroadcastReceiver (broadcasts reach registered receivers), a working
// in-memory ISharedPreferences with change listeners, the clipboard, dialog interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
        WorldReadable = 1,
        WorldWriteable = 2,
        Append = 32768,
        MultiProcess = 4,
    }

    public class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string InputMethodService = "input_method";
        public const string ClipboardService = "clipboard";
        public const string VibratorService = "vibrator";
        public const string PowerService = "power";
        public const string AudioService = "audio";
        public const string SensorService = "sensor";
        public const string ConnectivityService = "connectivity";
        public const string WindowService = "window";
        public const string LayoutInflaterService = "layout_inflater";
        public const string TelephonyService = "phone";
        public const string ActivityService = "activity";
        public const string SearchService = "search";
        public const string DownloadService = "download";

        public Context() { }
        public Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual Context ApplicationContext => (Context)AndroidHost.Application ?? this;
        public virtual Resources Resources => Resources.Instance;
        public virtual AssetManager Assets => AssetManager.Instance;
        public virtual string PackageName => AndroidHost.PackageName;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;
        /// <summary>
        /// No theme is given in this stub, unlike Android, where a context always has a theme.
        /// </summary>
        public virtual Resources.Theme Theme => null;
        public virtual Java.IO.File CacheDir => AndroidHost.Directory("cache");
        public virtual Java.IO.File FilesDir => AndroidHost.Directory("files");
        public virtual Java.IO.File ExternalCacheDir => AndroidHost.Directory("external-cache");
        public virtual Java.IO.File GetExternalFilesDir(string type) => AndroidHost.Directory(type == null ? "external-files" : System.IO.Path.Combine("external-files", type));
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => AndroidHost.Directory("app_" + name);

        public virtual void StartActivity(Intent intent) => AndroidHost.RecordActivity(this, intent, -1);
        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual ComponentName StartService(Intent service) { AndroidHost.StartedServices.Add(service); return service.Component; }
        public virtual bool StopService(Intent service) => AndroidHost.StartedServices.Remove(service);
        public virtual void SendBroadcast(Intent intent) => AndroidHost.SendBroadcast(this, intent);

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { AndroidHost.Register(receiver, filter); return null; }
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => AndroidHost.Unregister(receiver);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public Java.Lang.ICharSequence GetText(int resId) => new Java.Lang.String(Resources.GetString(resId));

        public virtual Java.Lang.Object GetSystemService(string name) => AndroidHost.GetSystemService(this, name);

        /// <summary>
        /// Every permission reads as granted in this stub, unlike Android, which answers Denied for
        /// a runtime permission the user has not granted.
        /// </summary>
        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission) => Android.Content.PM.Permission.Granted;
        public virtual Android.Content.PM.ApplicationInfo ApplicationInfo => new Android.Content.PM.ApplicationInfo { DataDir = AndroidHost.Directory("").AbsolutePath, PackageName = PackageName };
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
        public ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Context BaseContext { get; private set; }
        protected virtual void AttachBaseContext(Context @base) { BaseContext = @base; }
    }

    /// <summary>A clipboard kept in memory for the process.</summary>
    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
        public bool HasPrimaryClip => PrimaryClip != null;
        public string Text { get => PrimaryClip?.Text; set => PrimaryClip = ClipData.NewPlainText("", value); }
    }

    public class ClipData : Java.Lang.Object
    {
        ClipData(string label, string text) { Label = label; Text = text; }
        public string Label { get; }
        public string Text { get; }
        public int ItemCount => 1;
        public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);
        public static ClipData NewPlainText(Java.Lang.ICharSequence label, Java.Lang.ICharSequence text) => new ClipData(label?.ToString(), text?.ToString());
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) { PackageName = context?.PackageName ?? AndroidHost.PackageName; Type = type; ClassName = type.FullName; }
        public ComponentName(string packageName, string className) { PackageName = packageName; ClassName = className; }
        public string PackageName { get; }
        public string ClassName { get; }
        public Type Type { get; }
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        MultipleTask = 0x08000000,
        ClearTop = 0x04000000,
        ForwardResult = 0x02000000,
        ExcludeFromRecents = 0x00800000,
        BroughtToFront = 0x00400000,
        ResetTaskIfNeeded = 0x00200000,
        NoAnimation = 0x00010000,
        ClearTask = 0x00008000,
        GrantReadUriPermission = 0x00000001,
        GrantWriteUriPermission = 0x00000002,
        ReorderToFront = 0x00020000,
    }

    /// <summary>An intent: action, data, type, component, flags and a working extras store.</summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";

        Bundle extras;
        readonly List<string> categories = new List<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Intent other)
        {
            // Package is not copied in this stub, unlike Android's copy constructor, which keeps
            // it along with the other fields.
            Action = other.Action; Data = other.Data; Type = other.Type; Component = other.Component; Flags = other.Flags;
            if (other.extras != null) extras = new Bundle(other.extras);
            categories.AddRange(other.categories);
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public string Package { get; set; }
        public ICollection<string> Categories => categories;
        public Bundle Extras => extras;
        public string DataString => Data?.ToString();

        /// <summary>The activity that handles this intent: its component when it names one; no other app is installed here.</summary>
        public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm) => Component;

        Bundle Store => extras ?? (extras = new Bundle());

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetClass(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { categories.Add(category); return this; }

        public bool HasExtra(string name) => extras != null && extras.ContainsKey(name);
        public void RemoveExtra(string name) => extras?.Remove(name);
        public Intent PutExtras(Bundle bundle) { Store.PutAll(bundle); return this; }
        public Intent PutExtras(Intent src) { Store.PutAll(src.extras); return this; }
        public Intent ReplaceExtras(Bundle bundle) { extras = bundle == null ? null : new Bundle(bundle); return this; }

        Intent Put(string name, object value) { Store.Put(name, value); return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, double value) => Put(name, value);
        public Intent PutExtra(string name, float value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, long[] value) => Put(name, value);
        public Intent PutExtra(string name, int[] value) => Put(name, value);
        public Intent PutExtra(string name, bool[] value) => Put(name, value);
        public Intent PutExtra(string name, Bundle value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, Java.IO.ISerializable value) => Put(name, value);
        public Intent PutStringArrayListExtra(string name, IList<string> value) => Put(name, value);

        public string GetStringExtra(string name) => extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => extras == null ? defaultValue : extras.GetLong(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => extras == null ? defaultValue : extras.Read(name, defaultValue);
        public float GetFloatExtra(string name, float defaultValue) => extras == null ? defaultValue : extras.Read(name, defaultValue);
        public string[] GetStringArrayExtra(string name) => extras?.GetStringArray(name);
        public long[] GetLongArrayExtra(string name) => extras?.GetLongArray(name);
        public int[] GetIntArrayExtra(string name) => extras?.GetIntArray(name);
        public bool[] GetBooleanArrayExtra(string name) => extras?.GetBooleanArray(name);
        public IList<string> GetStringArrayListExtra(string name) => extras?.GetStringArrayList(name);
        public Bundle GetBundleExtra(string name) => extras?.GetBundle(name);
        public IParcelable GetParcelableExtra(string name) => extras?.GetParcelable(name);
        public Java.IO.ISerializable GetSerializableExtra(string name) => extras?.GetSerializable(name);

        /// <summary>
        /// The title is ignored and the result is a plain copy of the target in this stub. Android
        /// wraps the target in a chooser intent instead.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => new Intent(target);
        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title) => new Intent(target);
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { actions.Add(action); }
        public void AddAction(string action) => actions.Add(action);
        public bool HasAction(string action) => actions.Contains(action);
        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
        public string Label { get; set; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
        public bool IsOrderedBroadcast => false;
        public void AbortBroadcast() { }
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        /// <summary>The file behind a file: URI or a FileProvider's content URI; null for other providers, which are not present here.</summary>
        static string FileOf(Android.Net.Uri uri) =>
            uri?.Scheme == "file" ? uri.Path : uri?.Scheme == "content" && uri.Path.StartsWith("/root/") ? uri.Path.Substring("/root".Length) : null;

        public System.IO.Stream OpenInputStream(Android.Net.Uri uri) =>
            FileOf(uri) is string path ? System.IO.File.OpenRead(path) : throw new Java.IO.FileNotFoundException(uri?.ToString());

        public System.IO.Stream OpenOutputStream(Android.Net.Uri uri) =>
            FileOf(uri) is string path ? System.IO.File.Create(path) : throw new Java.IO.FileNotFoundException(uri?.ToString());

        /// <summary>The type of a file's URI from its file name's extension; null for others.</summary>
        public string GetType(Android.Net.Uri uri) =>
            FileOf(uri) is string path ? Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(System.IO.Path.GetExtension(path).TrimStart('.')) : null;
        public Bundle Call(Android.Net.Uri uri, string method, string arg, Bundle extras) => null;

        /// <summary>No content provider has data here: every query gives an empty cursor.</summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => new Android.Database.EmptyCursor();
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    /// <summary>
    /// A named preferences store kept, as on a device, in the app's data folder (shared_prefs/name.xml,
    /// the platform's XML form): read on first use, written at each commit; listeners hear each
    /// committed key.
    /// </summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> stores = new Dictionary<string, SharedPreferences>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();
        readonly string path;

        SharedPreferences(string path)
        {
            this.path = path;
            if (!System.IO.File.Exists(path)) return;
            foreach (var e in System.Xml.Linq.XDocument.Load(path).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                var value = (string)e.Attribute("value");
                if (key == null) continue;
                switch (e.Name.LocalName)
                {
                    case "string": values[key] = e.Value; break;
                    case "int": values[key] = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                    case "long": values[key] = long.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                    case "float": values[key] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                    case "boolean": values[key] = value == "true"; break;
                    case "set": values[key] = e.Elements("string").Select(s => s.Value).ToList(); break;
                }
            }
        }

        internal static SharedPreferences Get(string name)
        {
            var path = System.IO.Path.Combine(AndroidHost.Directory("shared_prefs").AbsolutePath, (name ?? "") + ".xml");
            lock (stores)
            {
                if (!stores.TryGetValue(path, out var store)) stores[path] = store = new SharedPreferences(path);
                return store;
            }
        }

        void Save()
        {
            var map = new System.Xml.Linq.XElement("map");
            foreach (var kv in values)
            {
                var name = new System.Xml.Linq.XAttribute("name", kv.Key);
                switch (kv.Value)
                {
                    case string s: map.Add(new System.Xml.Linq.XElement("string", name, s)); break;
                    case int i: map.Add(new System.Xml.Linq.XElement("int", name, new System.Xml.Linq.XAttribute("value", i))); break;
                    case long l: map.Add(new System.Xml.Linq.XElement("long", name, new System.Xml.Linq.XAttribute("value", l))); break;
                    case float f: map.Add(new System.Xml.Linq.XElement("float", name, new System.Xml.Linq.XAttribute("value", f.ToString(System.Globalization.CultureInfo.InvariantCulture)))); break;
                    case bool b: map.Add(new System.Xml.Linq.XElement("boolean", name, new System.Xml.Linq.XAttribute("value", b ? "true" : "false"))); break;
                    case IEnumerable<string> set: map.Add(new System.Xml.Linq.XElement("set", name, set.Select(x => new System.Xml.Linq.XElement("string", x)))); break;
                }
            }
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            new System.Xml.Linq.XDocument(new System.Xml.Linq.XDeclaration("1.0", "utf-8", "yes"), map).Save(path);
        }

        /// <summary>
        /// A stored value of another type gives the default in this stub, unlike Android, which
        /// throws ClassCastException.
        /// </summary>
        T Read<T>(string key, T defValue) { lock (values) return values.TryGetValue(key, out var v) && v is T t ? t : defValue; }

        public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object>(values); } }
        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public string GetString(string key, string defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public float GetFloat(string key, float defValue) => Read(key, defValue);
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => Read(key, defValues);
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (listeners) if (!listeners.Contains(listener)) listeners.Add(listener); }
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (listeners) listeners.Remove(listener); }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly HashSet<string> removed = new HashSet<string>();
            bool clear;

            public Editor(SharedPreferences owner) { this.owner = owner; }

            ISharedPreferencesEditor Put(string key, object value) { changes[key] = value; removed.Remove(key); return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => value == null ? Remove(key) : Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            /// <summary>
            /// A null set is kept under the key here, so Contains still reports it. On Android a
            /// null set removes the key.
            /// </summary>
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values == null ? null : new List<string>(values));
            public ISharedPreferencesEditor Remove(string key) { changes.Remove(key); removed.Add(key); return this; }
            public ISharedPreferencesEditor Clear() { clear = true; return this; }

            public bool Commit()
            {
                var changed = new List<string>();
                lock (owner.values)
                {
                    if (clear) owner.values.Clear();
                    foreach (var key in removed)
                        if (owner.values.Remove(key)) changed.Add(key);
                    foreach (var kv in changes)
                    {
                        owner.values[kv.Key] = kv.Value;
                        changed.Add(kv.Key);
                    }
                    owner.Save();
                }
                ISharedPreferencesOnSharedPreferenceChangeListener[] current;
                lock (owner.listeners) current = owner.listeners.ToArray();
                foreach (var key in changed)
                    foreach (var listener in current)
                        listener.OnSharedPreferenceChanged(owner, key);
                return true;
            }

            /// <summary>
            /// Apply writes to disk before returning in this stub, unlike Android, which updates
            /// memory at once and writes in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}

namespace Android.Content
{
    public abstract class ContentProvider : Java.Lang.Object { }
}

namespace Android.Content
{
    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnShowListener : IJavaObject { void OnShow(IDialogInterface dialog); }
    public interface IDialogInterfaceOnDismissListener : IJavaObject { void OnDismiss(IDialogInterface dialog); }
    public interface IDialogInterfaceOnCancelListener : IJavaObject { void OnCancel(IDialogInterface dialog); }
    public interface IDialogInterfaceOnClickListener : IJavaObject { void OnClick(IDialogInterface dialog, int which); }
}

namespace Android.Content
{
    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}
