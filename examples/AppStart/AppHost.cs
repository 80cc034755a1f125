// The Android host's part for the app (011), as the example and the tests run it: gives the app a
// data folder, its Assets and Resources, creates the [Application] class and calls OnCreate, starts
// the launcher activity, then runs each activity the app starts (StartActivity, StartActivityForResult
// with OnActivityResult back to the caller) and each Finish, printing each screen as it is shown and
// each dialog and popup menu as it shows. The thread that starts and steps the host is the app's main
// thread: what other threads post to it (RunOnUiThread, Handler.Post, View.Post) runs in each Step.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Bellanex.AppStart
{
    public sealed class AppHost : IDisposable
    {
        sealed class Entry
        {
            public Activity Activity;
            public Activity Caller;
            public int RequestCode;
        }

        readonly Assembly app;
        readonly TextWriter output;
        readonly string documents;
        readonly ConcurrentQueue<(Context Caller, Intent Intent, int RequestCode)> starts = new ConcurrentQueue<(Context, Intent, int)>();
        readonly List<Entry> stack = new List<Entry>();
        readonly List<string> shown = new List<string>();

        public AppHost(Assembly app, string dataDirectory, string assetsDirectory, string resourceDirectory, TextWriter output)
        {
            this.app = app;
            this.output = output ?? TextWriter.Null;
            AndroidHost.DataDirectory = dataDirectory;
            AndroidHost.AssetsDirectory = assetsDirectory;
            AndroidHost.ResourceDirectory = resourceDirectory;
            AndroidHost.ResourceClass = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            // On Android, Environment.SpecialFolder.Personal is the app's files folder (Context.FilesDir);
            // .NET on Linux resolves it to the XDG documents folder, so that points at the same folder.
            FilesDirectory = Path.Combine(dataDirectory, "files");
            Directory.CreateDirectory(FilesDirectory);
            documents = Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR");
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", FilesDirectory);
            AndroidHost.ActivityStarted += OnActivityStarted;
            AndroidHost.Shown += OnShown;
        }

        public string FilesDirectory { get; }
        public Application Application { get; private set; }
        public Activity Current { get { lock (stack) return stack.LastOrDefault()?.Activity; } }
        /// <summary>The screens shown so far, by class name, in order.</summary>
        public IReadOnlyList<string> Shown { get { lock (shown) return shown.ToList(); } }

        /// <summary>Creates the application and calls OnCreate, then starts the launcher activity.</summary>
        public void Start()
        {
            Android.OS.Looper.PrepareMainLooper();
            lock (AndroidHost.Dialogs) AndroidHost.Dialogs.Clear();
            lock (AndroidHost.PopupMenus) AndroidHost.PopupMenus.Clear();
            var types = app.GetTypes();
            var appType = types.Single(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
            Application = (Application)Activator.CreateInstance(appType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
            Application.OnCreate();
            var launcher = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            starts.Enqueue((Application, new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).SetClass(Application, launcher), -1));
        }

        /// <summary>Runs what is pending until nothing has been pending for the quiet time.</summary>
        public void Run(TimeSpan quiet)
        {
            var idleSince = DateTime.UtcNow;
            while (DateTime.UtcNow - idleSince < quiet)
            {
                if (Step()) idleSince = DateTime.UtcNow;
                else Android.OS.Looper.MainLooper.WaitForQueued(20);
            }
        }

        /// <summary>Runs what is pending until the condition holds; false when it doesn't in time.</summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var until = DateTime.UtcNow + timeout;
            while (true)
            {
                Step();
                if (condition()) return true;
                if (DateTime.UtcNow > until) return false;
                Android.OS.Looper.MainLooper.WaitForQueued(20);
            }
        }

        void OnActivityStarted(Context caller, Intent intent, int requestCode) => starts.Enqueue((caller, intent, requestCode));

        bool Step()
        {
            var done = Android.OS.Looper.MainLooper.RunQueued();
            while (starts.TryDequeue(out var start))
            {
                Launch(start.Caller, start.Intent, start.RequestCode);
                done = true;
            }
            Entry finishing;
            while ((finishing = stack.LastOrDefault(e => e.Activity.IsFinishing)) != null)
            {
                Close(finishing, true);
                done = true;
            }
            return done;
        }

        void Launch(Context caller, Intent intent, int requestCode)
        {
            var type = intent.Component?.Type;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                output.WriteLine($"-- no activity here for {intent.Action} {intent.Data}");
                return;
            }
            if (intent.Flags.HasFlag(ActivityFlags.ClearTask))
                foreach (var old in stack.AsEnumerable().Reverse().ToList()) Close(old, false);
            var top = stack.LastOrDefault();
            var entry = new Entry { Activity = (Activity)Activator.CreateInstance(type), Caller = caller as Activity, RequestCode = requestCode };
            var callerEntry = stack.LastOrDefault(e => e.Activity == caller);
            if (intent.Flags.HasFlag(ActivityFlags.ForwardResult) && callerEntry != null)
            {
                // The started one answers the caller's own caller in its place.
                entry.Caller = callerEntry.Caller;
                entry.RequestCode = callerEntry.RequestCode;
                callerEntry.RequestCode = -1;
            }
            entry.Activity.Intent = intent;
            top?.Activity.PerformPause();
            lock (stack) stack.Add(entry);
            entry.Activity.PerformCreate(null);
            entry.Activity.PerformStart();
            entry.Activity.PerformResume();
            top?.Activity.PerformStop();
            Show(entry.Activity);
        }

        void Close(Entry entry, bool answer)
        {
            var wasTop = entry == stack.LastOrDefault();
            if (wasTop) entry.Activity.PerformPause();
            entry.Activity.PerformStop();
            entry.Activity.PerformDestroy();
            lock (stack) stack.Remove(entry);
            output.WriteLine($"-- {entry.Activity.GetType().Name} closed");
            if (!answer) return;
            var next = wasTop ? stack.LastOrDefault() : null;
            next?.Activity.PerformStart();
            if (entry.RequestCode >= 0 && entry.Caller != null && stack.Any(e => e.Activity == entry.Caller))
                entry.Caller.PerformActivityResult(entry.RequestCode, entry.Activity.ResultCode, entry.Activity.ResultData);
            if (next == null) return;
            next.Activity.PerformResume();
            Show(next.Activity);
        }

        void Show(Activity activity)
        {
            var name = activity.GetType().Name;
            lock (shown) shown.Add(name);
            var title = activity.Title ?? ResourceLookup.Resolve(activity.GetType().GetCustomAttribute<ActivityAttribute>()?.Label);
            output.WriteLine($"== {name}" + (string.IsNullOrEmpty(title) ? "" : $" ({title})"));
            Print(activity.Window.DecorView, "   ");
        }

        /// <summary>Prints a dialog (title, message, buttons and views) or a popup menu (its visible items) as it shows.</summary>
        void OnShown(Java.Lang.Object shown)
        {
            if (shown is Android.Support.V7.Widget.PopupMenu popup)
            {
                output.WriteLine("== PopupMenu");
                for (var i = 0; i < popup.Menu.Size(); i++)
                {
                    var item = popup.Menu.GetItem(i);
                    if (item.IsVisible) output.WriteLine($"   {ResourceLookup.NameOf("Id", item.ItemId) ?? item.ItemId.ToString()} \"{item.TitleFormatted}\"");
                }
                return;
            }
            var dialog = (Dialog)shown;
            var alert = dialog as Android.Support.V7.App.AlertDialog;
            output.WriteLine($"== {dialog.GetType().Name}" + (string.IsNullOrEmpty(alert?.Title) ? "" : $" ({alert.Title})"));
            if (!string.IsNullOrEmpty(alert?.Message)) output.WriteLine($"   \"{alert.Message}\"");
            foreach (var which in new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral })
                if (alert?.ButtonText(which) is string text) output.WriteLine($"   [{which}] \"{text}\"");
            Print(dialog.ContentView, "   ");
        }

        /// <summary>The visible views of the screen that have an id or a text: id, kind, text, hint and error.</summary>
        void Print(View view, string indent)
        {
            if (view == null || view.Visibility != ViewStates.Visible) return;
            var id = ResourceLookup.NameOf("Id", view.Id);
            var text = view as TextView;
            var hint = text?.Hint ?? (view as Android.Support.Design.Widget.TextInputLayout)?.Hint;
            if (id != null || text?.Text.Length > 0)
            {
                output.WriteLine(indent + (id ?? "") + " (" + view.GetType().Name + ")"
                    + (text == null ? "" : $" \"{text.Text}\"")
                    + (string.IsNullOrEmpty(hint) ? "" : $" hint: {hint}")
                    + (string.IsNullOrEmpty(text?.Error) ? "" : $" error: {text.Error}"));
                indent += "  ";
            }
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++) Print(group.GetChildAt(i), indent);
        }

        public void Dispose()
        {
            AndroidHost.ActivityStarted -= OnActivityStarted;
            AndroidHost.Shown -= OnShown;
            // As at the app process's end: nothing more runs on its main thread.
            Android.OS.Looper.MainLooper.Quit();
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", documents);
        }
    }
}
