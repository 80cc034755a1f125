// Stand-in for Mono.Android's Android.App namespace (android.app): Application, Activity, Service and
// their manifest attributes, dialogs, notifications (kept for the host, shown nowhere), TaskStackBuilder,
// PendingIntent, the search and download services, and AndroidHost, the record a host program reads (the
// intents started, services started, broadcasts sent, dialogs and popup menus showing) and where it finds
// the app's files. Lifecycle methods are virtual and do nothing of their own.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    /// <summary>What the stand-in host records and where it finds the app's files.</summary>
    public static class AndroidHost
    {
        public static Application Application { get; set; }
        public static string PackageName { get; set; } = "com.bellanex.android";
        public static string VersionName { get; set; } = "1.0";
        public static int VersionCode { get; set; } = 1;

        /// <summary>The app's Resources folder (layout/, values/ ...); by default found from the working directory.</summary>
        public static string ResourceDirectory { get; set; }
        /// <summary>The app's Assets folder.</summary>
        public static string AssetsDirectory { get; set; }
        /// <summary>The app's data folder: files, cache, shared_prefs and the like go here.</summary>
        public static string DataDirectory { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-host");
        /// <summary>The app's Resource class (with nested Id, Layout, String ...); found by reflection when not set.</summary>
        public static Type ResourceClass { get; set; }

        public static readonly List<Intent> StartedActivities = new List<Intent>();
        public static readonly List<Intent> StartedServices = new List<Intent>();
        public static readonly List<Intent> Broadcasts = new List<Intent>();

        /// <summary>Raised for each activity start: the context, the intent and the request code (-1 without result).</summary>
        public static event Action<Context, Intent, int> ActivityStarted;

        /// <summary>The dialogs and the popup menus showing now, each in the order shown.</summary>
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        public static readonly List<Android.Support.V7.Widget.PopupMenu> PopupMenus = new List<Android.Support.V7.Widget.PopupMenu>();
        /// <summary>Raised as a dialog or a popup menu shows.</summary>
        public static event Action<Java.Lang.Object> Shown;

        internal static void RecordShown<T>(List<T> showing, T shown) where T : Java.Lang.Object
        {
            lock (showing) showing.Add(shown);
            Shown?.Invoke(shown);
        }

        internal static void RecordHidden<T>(List<T> showing, T hidden) { lock (showing) showing.Remove(hidden); }

        static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

        internal static void RecordActivity(Context context, Intent intent, int requestCode)
        {
            lock (StartedActivities) StartedActivities.Add(intent);
            ActivityStarted?.Invoke(context, intent, requestCode);
        }

        internal static void SendBroadcast(Context context, Intent intent)
        {
            lock (Broadcasts) Broadcasts.Add(intent);
            KeyValuePair<BroadcastReceiver, IntentFilter>[] current;
            lock (receivers) current = receivers.ToArray();
            foreach (var pair in current)
                if (pair.Value == null || pair.Value.HasAction(intent.Action))
                    pair.Key.OnReceive(context, intent);
        }

        internal static void Register(BroadcastReceiver receiver, IntentFilter filter) { lock (receivers) receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter)); }
        internal static void Unregister(BroadcastReceiver receiver) { lock (receivers) receivers.RemoveAll(p => p.Key == receiver); }

        internal static Java.IO.File Directory(string name)
        {
            var path = System.IO.Path.Combine(DataDirectory, name);
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        static readonly NotificationManager notifications = new NotificationManager();
        static readonly ClipboardManager clipboard = new ClipboardManager();
        static readonly DownloadManager downloads = new DownloadManager();

        internal static Java.Lang.Object GetSystemService(Context context, string name)
        {
            switch (name)
            {
                case Context.LayoutInflaterService: return new LayoutInflater(context);
                case Context.NotificationService: return notifications;
                case Context.InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case Context.ClipboardService: return clipboard;
                case Context.VibratorService: return new Android.OS.Vibrator();
                case Context.PowerService: return new Android.OS.PowerManager();
                case Context.SensorService: return new Android.Hardware.SensorManager();
                case Context.SearchService: return new SearchManager();
                case Context.DownloadService: return downloads;
                default: return null;
            }
        }
    }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Application : ContextWrapper
    {
        readonly List<IActivityLifecycleCallbacks> lifecycleCallbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { AndroidHost.Application = this; }
        public Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { AndroidHost.Application = this; }

        public static Context Context => AndroidHost.Application;

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory(TrimMemory level) { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (lifecycleCallbacks) lifecycleCallbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (lifecycleCallbacks) lifecycleCallbacks.Remove(callback); }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] current;
            lock (lifecycleCallbacks) current = lifecycleCallbacks.ToArray();
            foreach (var c in current) call(c);
        }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public enum TrimMemory { Complete = 80, Moderate = 60, Background = 40, UiHidden = 20, RunningCritical = 15, RunningLow = 10, RunningModerate = 5 }

    /// <summary>
    /// An activity: the lifecycle methods are virtual and do nothing of their own; the host calls them
    /// (each notifies the application's lifecycle callbacks). The content view is the inflated layout.
    /// </summary>
    public class Activity : ContextThemeWrapper
    {
        Window window;

        public Activity() { }
        public Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Intent Intent { get; set; } = new Intent();
        public Application Application => AndroidHost.Application;
        /// <summary>
        /// With no application created yet, this gives the activity itself; on Android it is always
        /// the application's context.
        /// </summary>
        public override Context ApplicationContext => (Context)AndroidHost.Application ?? this;
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        public Result ResultCode { get; private set; } = Result.Canceled;
        public Intent ResultData { get; private set; }
        public virtual Java.Lang.ICharSequence TitleFormatted { get; set; }
        public string Title { get => TitleFormatted?.ToString(); set => TitleFormatted = value == null ? null : new Java.Lang.String(value); }
        public Window Window => window ?? (window = new Window(this));
        public virtual LayoutInflater LayoutInflater => new LayoutInflater(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        /// <summary>
        /// Always null in this stub; on Android an activity has a fragment manager.
        /// </summary>
        public FragmentManager FragmentManager => null;
        public Activity Parent => null;
        /// <summary>
        /// Always null here; on Android an activity returns its window manager.
        /// </summary>
        public virtual IWindowManager WindowManager => null;
        /// <summary>
        /// Always null here, even when a view has focus; on Android it is the view that has focus.
        /// </summary>
        public View CurrentFocus => null;
        public ComponentName ComponentName => new ComponentName(this, GetType());
        public void SetFinishOnTouchOutside(bool finish) { }

        protected virtual void OnCreate(Bundle savedInstanceState) => Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() => Application?.Dispatch(c => c.OnActivityStarted(this));
        protected virtual void OnRestart() { }
        protected virtual void OnResume() => Application?.Dispatch(c => c.OnActivityResumed(this));
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnPause() => Application?.Dispatch(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => Application?.Dispatch(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() { IsDestroyed = true; Application?.Dispatch(c => c.OnActivityDestroyed(this)); }
        protected virtual void OnSaveInstanceState(Bundle outState) => Application?.Dispatch(c => c.OnActivitySaveInstanceState(this, outState));
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnUserInteraction() { }
        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        public virtual bool DispatchTouchEvent(MotionEvent ev) => false;
        public virtual bool DispatchKeyEvent(KeyEvent e) => false;

        /// <summary>The host's entry points: run the protected lifecycle methods.</summary>
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformStart() => OnStart();
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();
        public void PerformDestroy() => OnDestroy();
        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void SetContentView(int layoutResId) => Window.SetContentView(LayoutInflater.Inflate(layoutResId, null));
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) => Window.SetContentView(view);

        public View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.FindViewById(id) as T;

        /// <summary>
        /// Only records the intent and raises AndroidHost.ActivityStarted; unlike Android, nothing
        /// starts here, so a host such as AppHost must launch the activity.
        /// </summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.RecordActivity(this, intent, requestCode);
        public virtual void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public void SetResult(Result resultCode) { ResultCode = resultCode; }
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        /// <summary>
        /// Only marks the activity as finishing. The lifecycle calls, the removal and the result to
        /// the caller happen only when a host acts on IsFinishing; on Android, Finish itself sets
        /// that in motion.
        /// </summary>
        public virtual void Finish() { IsFinishing = true; }
        /// <summary>
        /// Marks just this activity; on Android the activities below it in the task with the same
        /// affinity finish too.
        /// </summary>
        public virtual void FinishAffinity() { IsFinishing = true; }
        public void FinishAndRemoveTask() { IsFinishing = true; }
        /// <summary>
        /// Moves nothing and always reports success.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) => true;

        /// <summary>
        /// Always posts to the main looper, even when called on the main thread; on Android the
        /// action runs at once when the caller is already on the UI thread.
        /// </summary>
        public void RunOnUiThread(Action action) => Looper.MainLooper.Post(action);
        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(() => action?.Run());

        /// <summary>
        /// Grants every permission at once, without asking, and calls OnRequestPermissionsResult
        /// before this returns; Android asks the user and answers later.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Android.Content.PM.Permission.Granted).ToArray());
        /// <summary>
        /// Always false here, whatever the permission's history.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;
        public virtual void InvalidateOptionsMenu() { }
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        /// <summary>
        /// The feature is ignored and the answer is always true.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
    }

    public class Service : ContextWrapper
    {
        public Service() { }
        public Service(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Application Application => AndroidHost.Application;

        public virtual void OnCreate() { }
        [return: GeneratedEnum]
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual IBinder OnBind(Intent intent) => null;
        public virtual bool OnUnbind(Intent intent) => false;
        public virtual void OnDestroy() { }
        public virtual void OnTaskRemoved(Intent rootIntent) { }

        /// <summary>
        /// Does nothing here; on Android it stops the service.
        /// </summary>
        public void StopSelf() { }
        public void StopSelf(int startId) { }
        /// <summary>
        /// Shows no notification and changes nothing; on Android the service moves to the
        /// foreground with that notification.
        /// </summary>
        public void StartForeground(int id, Notification notification) { }
        public void StopForeground(bool removeNotification) { }
    }

    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

    [Flags]
    public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    // Manifest attributes: kept for the build, read by nothing here.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public bool HardwareAccelerated { get; set; }
        public string TaskAffinity { get; set; }
        public Type ParentActivity { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Views.SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool AllowBackup { get; set; }
        public bool Debuggable { get; set; }
        public bool LargeHeap { get; set; }
        public bool UsesCleartextTraffic { get; set; }
        public string Description { get; set; }
        public bool ResizeableActivity { get; set; }
        public bool SupportsRtl { get; set; }
        public string NetworkSecurityConfig { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string[] DataSchemes { get; set; }
        public string DataHost { get; set; }
        public string[] DataHosts { get; set; }
        public string DataPath { get; set; }
        public string DataPathPrefix { get; set; }
        public string[] DataPathPrefixes { get; set; }
        public string[] DataPaths { get; set; }
        public string DataPathPattern { get; set; }
        public string DataMimeType { get; set; }
        public string[] DataMimeTypes { get; set; }
        public string Label { get; set; }
        public int Priority { get; set; }
        public bool AutoVerify { get; set; }
    }

    /// <summary>A notification: its channel, its title and text in Extras, and what a tap starts.</summary>
    public class Notification : Java.Lang.Object
    {
        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";
        public string ChannelId { get; internal set; }
        public Bundle Extras { get; } = new Bundle();
        public PendingIntent ContentIntent { get; set; }
    }

    /// <summary>
    /// Keeps the notifications posted and not cancelled, by id, for the host (Posted); a post to a channel
    /// never created is dropped, as from API level O on.
    /// </summary>
    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        readonly Dictionary<int, Notification> posted = new Dictionary<int, Notification>();
        public IDictionary<int, Notification> Posted { get { lock (posted) return new Dictionary<int, Notification>(posted); } }
        public IList<NotificationChannel> NotificationChannels => channels.Values.ToList();
        public void CreateNotificationChannel(NotificationChannel channel) => channels[channel.Id] = channel;
        public void DeleteNotificationChannel(string channelId) => channels.Remove(channelId);
        public NotificationChannel GetNotificationChannel(string channelId) => channels.TryGetValue(channelId, out var c) ? c : null;
        /// <summary>
        /// Always true here, whatever the user's setting.
        /// </summary>
        public bool AreNotificationsEnabled() => true;
        public void Notify(int id, Notification notification)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O && GetNotificationChannel(notification.ChannelId ?? "") == null) return;
            lock (posted) posted[id] = notification;
        }
        /// <summary>
        /// The tag is ignored, so two posts with the same id and different tags replace each other;
        /// Android keeps them apart by tag and id.
        /// </summary>
        public void Notify(string tag, int id, Notification notification) => Notify(id, notification);
        public void Cancel(int id) { lock (posted) posted.Remove(id); }
        /// <summary>
        /// The tag is ignored here too: this cancels the notification with that id whatever its
        /// tag.
        /// </summary>
        public void Cancel(string tag, int id) => Cancel(id);
        public void CancelAll() { lock (posted) posted.Clear(); }
    }

    public class FragmentManager : Java.Lang.Object { }
}

namespace Android.App
{
    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }
    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; set; }
        public NotificationImportance Importance { get; set; }
        public string Description { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public int LightColor { get; set; }
        /// <summary>
        /// This setting and the ones below are dropped; on Android the channel keeps them.
        /// </summary>
        public void EnableLights(bool lights) { }
        public void EnableVibration(bool vibration) { }
        public void SetShowBadge(bool showBadge) { }
        public void SetVibrationPattern(long[] vibrationPattern) { }
        public void SetSound(Android.Net.Uri sound, Java.Lang.Object audioAttributes) { }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864 }

    /// <summary>An intent to start later: Send starts the activity, sends the broadcast or starts the service.</summary>
    public class PendingIntent : Java.Lang.Object
    {
        readonly Action<Intent> send;
        PendingIntent(Intent intent, Action<Intent> send) { Intent = intent; this.send = send; }
        public Intent Intent { get; }
        public void Send() => send(Intent);
        /// <summary>
        /// The request code and flags are ignored, so each call gives a new pending intent; on
        /// Android they decide whether an existing one is reused, updated or cancelled.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, context.StartActivity);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, context.SendBroadcast);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, i => context.StartService(i));
        internal static PendingIntent For(Intent intent) => new PendingIntent(intent, i => AndroidHost.RecordActivity(AndroidHost.Application, i, -1));
    }

    public class TaskStackBuilder : Java.Lang.Object
    {
        readonly List<Intent> intents = new List<Intent>();
        TaskStackBuilder() { }
        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder();
        public TaskStackBuilder AddNextIntent(Intent nextIntent) { intents.Add(nextIntent); return this; }
        /// <summary>
        /// No parent activities are added here, unlike Android, which adds those declared as
        /// parents in the manifest.
        /// </summary>
        public TaskStackBuilder AddNextIntentWithParentStack(Intent nextIntent) => AddNextIntent(nextIntent);
        /// <summary>
        /// Adds nothing here; on Android it adds the parent activities of the given class.
        /// </summary>
        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass) => this;
        /// <summary>
        /// Send starts only the last intent added; on Android the pending intent starts the whole
        /// stack.
        /// </summary>
        public PendingIntent GetPendingIntent(int requestCode, PendingIntentFlags flags) => intents.Count == 0 ? null : PendingIntent.For(intents[intents.Count - 1]);
        public void StartActivities() { foreach (var i in intents) AndroidHost.RecordActivity(AndroidHost.Application, i, -1); }
    }

    public class SearchableInfo : Java.Lang.Object { }

    public class SearchManager : Java.Lang.Object
    {
        /// <summary>
        /// Always returns a new empty info; Android gives null for an activity with no searchable
        /// configuration.
        /// </summary>
        public SearchableInfo GetSearchableInfo(ComponentName componentName) => new SearchableInfo();
    }

    /// <summary>No download service here: requests are recorded in Requests and get an id.</summary>
    public class DownloadManager : Java.Lang.Object
    {
        public readonly List<Request> Requests = new List<Request>();

        /// <summary>
        /// Nothing is downloaded; the id is the count of requests so far, so ids run 1, 2, 3 on one
        /// manager.
        /// </summary>
        public long Enqueue(Request request) { Requests.Add(request); return Requests.Count; }

        public class Request : Java.Lang.Object
        {
            public Request(Android.Net.Uri uri) { Uri = uri; }
            public Android.Net.Uri Uri { get; }
            public string Title { get; private set; }
            public Request SetTitle(string title) { Title = title; return this; }
            public Request SetTitle(Java.Lang.ICharSequence title) { Title = title?.ToString(); return this; }
            /// <summary>
            /// This setting and the ones below are dropped; the request keeps only its Uri and
            /// Title.
            /// </summary>
            public Request SetDescription(string description) => this;
            public Request SetVisibleInDownloadsUi(bool isVisible) => this;
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;
            public Request SetDestinationInExternalPublicDir(string dirType, string subPath) => this;
            public Request SetMimeType(string mimeType) => this;
            public Request AddRequestHeader(string header, string value) => this;
            public void AllowScanningByMediaScanner() { }
        }
    }

    public enum DownloadVisibility { Visible = 0, VisibleNotifyCompleted = 1, Hidden = 2, VisibleNotifyOnlyCompletion = 3 }
}

namespace Android.App
{

    /// <summary>A dialog with no screen: Show / Dismiss keep IsShowing, fire the events and record it in AndroidHost.Dialogs.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) { Context = context; }
        /// <summary>
        /// The theme is ignored.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context) { }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public View ContentView { get; private set; }
        public Window Window => window ?? (window = new Window(Context));
        Window window;

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;

        IDialogInterfaceOnShowListener showListener;
        IDialogInterfaceOnDismissListener dismissListener;
        IDialogInterfaceOnCancelListener cancelListener;
        bool created;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        public virtual void OnBackPressed() => Cancel();

        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => showListener = listener;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;

        public virtual void SetContentView(View view) { ContentView = view; Window.SetContentView(view); }
        public virtual void SetContentView(int layoutResID) => SetContentView(new LayoutInflater(Context).Inflate(layoutResID, null));
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById(id) as T;
        /// <summary>
        /// Ignored: OnBackPressed and Cancel still cancel a dialog set not cancelable, where
        /// Android would keep it open on back.
        /// </summary>
        public void SetCancelable(bool flag) { }
        public void SetCanceledOnTouchOutside(bool cancel) { }
        /// <summary>
        /// The title is dropped here; on Android it shows in the dialog.
        /// </summary>
        public virtual void SetTitle(string title) { }
        /// <summary>Runs OnCreate the first time, then OnStart, and tells the show listeners.</summary>
        public virtual void Show()
        {
            if (IsShowing) return;
            if (!created) { created = true; OnCreate(null); }
            IsShowing = true;
            OnStart();
            showListener?.OnShow(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
            AndroidHost.RecordShown(AndroidHost.Dialogs, this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            AndroidHost.RecordHidden(AndroidHost.Dialogs, this);
            OnStop();
            dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel() { cancelListener?.OnCancel(this); CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }
        public void Hide() { IsShowing = false; AndroidHost.RecordHidden(AndroidHost.Dialogs, this); }
    }

    public class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context) { }
        public string Message { get; private set; }
        public void SetMessage(string message) => Message = message;
        public void SetMessage(Java.Lang.ICharSequence message) => Message = message?.ToString();
    }

    /// <summary>A progress dialog with no screen: keeps its message and progress.</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
    }
}
