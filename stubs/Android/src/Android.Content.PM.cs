// Stand-in for Mono.Android's Android.Content.PM namespace (android.content.pm): package and
// application info for this app, permissions (always granted), manifest enums, launcher shortcuts.
using System;
using System.Linq;
using Android.Content.Res;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, FullSensor = 10, Locked = 14 }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64,
        Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048,
        Density = 4096, LayoutDirection = 8192, FontScale = 1073741824,
    }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, MetaData = 128, Signatures = 64 }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string DataDir { get; set; }
        public string PackageName { get; set; }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long LongVersionCode { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>
        /// Returns info for any package name with the host's version and ignores the flags, where
        /// Android throws PackageManager.NameNotFoundException for a package that is not installed.
        /// </summary>
        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            new PackageInfo { PackageName = packageName, VersionName = Android.App.AndroidHost.VersionName, VersionCode = Android.App.AndroidHost.VersionCode, LongVersionCode = Android.App.AndroidHost.VersionCode };

        /// <summary>
        /// Always false in this stub, unlike Android, which reports the features the device
        /// actually has.
        /// </summary>
        public virtual bool HasSystemFeature(string name) => false;
        public virtual Android.Graphics.Drawables.Drawable GetApplicationIcon(string packageName) => new Android.Graphics.Drawables.Drawable();
    }
}

namespace Android.Content.PM
{
    /// <summary>Launcher shortcuts: built and kept, shown nowhere.</summary>
    public class ShortcutInfo : Java.Lang.Object
    {
        ShortcutInfo() { }
        public string Id { get; private set; }
        public string ShortLabel { get; private set; }
        public string LongLabel { get; private set; }
        public Intent[] Intents { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly ShortcutInfo info = new ShortcutInfo();
            public Builder(Context context, string id) { info.Id = id; }
            public Builder SetIntents(Intent[] intents) { info.Intents = intents; return this; }
            public Builder SetIntent(Intent intent) { info.Intents = new[] { intent }; return this; }
            public Builder SetShortLabel(string shortLabel) { info.ShortLabel = shortLabel; return this; }
            public Builder SetLongLabel(string longLabel) { info.LongLabel = longLabel; return this; }
            public Builder SetIcon(Android.Graphics.Drawables.Icon icon) => this;
            public ShortcutInfo Build() => info;
        }
    }

    public class ShortcutManager : Java.Lang.Object
    {
        public System.Collections.Generic.IList<ShortcutInfo> DynamicShortcuts { get; } = new System.Collections.Generic.List<ShortcutInfo>();
        /// <summary>
        /// Takes a list of any length, where Android throws when it holds more than the
        /// per-activity maximum.
        /// </summary>
        public bool SetDynamicShortcuts(System.Collections.Generic.IList<ShortcutInfo> shortcutInfoList) { DynamicShortcuts.Clear(); foreach (var s in shortcutInfoList) DynamicShortcuts.Add(s); return true; }
        public bool AddDynamicShortcuts(System.Collections.Generic.IList<ShortcutInfo> shortcutInfoList) { foreach (var s in shortcutInfoList) DynamicShortcuts.Add(s); return true; }
        public void RemoveAllDynamicShortcuts() => DynamicShortcuts.Clear();
        public int MaxShortcutCountPerActivity => 4;
    }
}
