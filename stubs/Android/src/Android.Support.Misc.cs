// Stand-in for the smaller support-library helpers the app calls: Android.Support.V7.Preferences
// (PreferenceManager: the default SharedPreferences), Android.Support.V4.Content (FileProvider),
// Android.Support.V4.Content.Res (ResourcesCompat), Android.Support.V4.Graphics.Drawable
// (DrawableCompat), Android.Support.Graphics.Drawable (VectorDrawableCompat) and
// Android.Support.V4.Content.PM (ShortcutManagerCompat).
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Support.V7.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>The app's default preferences store (one per process).</summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            SharedPreferences.Get((context?.PackageName ?? Android.App.AndroidHost.PackageName) + "_preferences");
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Android.Support.V7.Preferences.PreferenceManager.GetDefaultSharedPreferences(context);
    }
}

namespace Android.Support.V4.Content
{
    /// <summary>Gives file URIs for files; no content provider runs here.</summary>
    public class FileProvider : ContentProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.FromFile(file);
    }
}

namespace Android.Content
{
    public abstract class ContentProvider : Java.Lang.Object { }
}

namespace Android.Support.V4.Content.Res
{
    public static class ResourcesCompat
    {
        public static int GetColor(Resources res, int id, Resources.Theme theme) => res.GetColor(id);
        public static Drawable GetDrawable(Resources res, int id, Resources.Theme theme) => res.GetDrawable(id);
    }
}

namespace Android.Support.V4.Content.PM
{
    public static class ShortcutManagerCompat
    {
        public static bool IsRequestPinShortcutSupported(Context context) => false;
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint) => drawable?.SetTint(tint);
        public static void SetTintList(Android.Graphics.Drawables.Drawable drawable, ColorStateList tint) { }
    }
}

namespace Android.Support.Graphics.Drawable
{
    public class VectorDrawableCompat : Android.Graphics.Drawables.Drawable
    {
        public static VectorDrawableCompat Create(Resources res, int resId, Resources.Theme theme) => new VectorDrawableCompat();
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
        public bool SetDynamicShortcuts(System.Collections.Generic.IList<ShortcutInfo> shortcutInfoList) { DynamicShortcuts.Clear(); foreach (var s in shortcutInfoList) DynamicShortcuts.Add(s); return true; }
        public bool AddDynamicShortcuts(System.Collections.Generic.IList<ShortcutInfo> shortcutInfoList) { foreach (var s in shortcutInfoList) DynamicShortcuts.Add(s); return true; }
        public void RemoveAllDynamicShortcuts() => DynamicShortcuts.Clear();
        public int MaxShortcutCountPerActivity => 4;
    }
}

namespace Android.Graphics.Drawables
{
    public class Icon : Java.Lang.Object
    {
        public static Icon CreateWithResource(Context context, int resId) => new Icon();
        public static Icon CreateWithBitmap(Android.Graphics.Bitmap bits) => new Icon();
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string Camera = "android.permission.CAMERA";
        }
    }

    /// <summary>The platform's own resource ids (android.R).</summary>
    public static class Resource
    {
        public static class Color
        {
            public const int Transparent = 17170445;
            public const int HoloGreenLight = 17170452;
        }

        public static class Drawable
        {
            public const int IcDialogAlert = 17301543;
            public const int IcInputAdd = 17301547;
        }

        public static class Id
        {
            public const int Home = 16908332;
            public const int Content = 16908290;
        }
    }
}

namespace Android.Util
{
    [Flags]
    public enum Base64Flags { Default = 0, NoPadding = 1, NoWrap = 2, Crlf = 4, UrlSafe = 8 }

    public static class Base64
    {
        public static string EncodeToString(byte[] input, Base64Flags flags)
        {
            var s = Convert.ToBase64String(input);
            if ((flags & Base64Flags.UrlSafe) != 0) s = s.Replace('+', '-').Replace('/', '_');
            if ((flags & Base64Flags.NoPadding) != 0) s = s.TrimEnd('=');
            return s;
        }

        public static byte[] Decode(string str, Base64Flags flags)
        {
            var s = str.Replace('-', '+').Replace('_', '/').Replace("\n", "").Replace("\r", "");
            return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
        }
    }
}
