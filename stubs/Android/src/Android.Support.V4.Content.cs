// Stand-in for the support library's Android.Support.V4.Content namespaces (ContextCompat with
// permissions granted, FileProvider giving content URIs for files, ResourcesCompat, ShortcutManagerCompat).
using System;
using System.Linq;
using Android.App;
using Android.Content.Res;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.Content
{
    /// <summary>Gives a file the content URI content://{authority}/root/{its path}, which the ContentResolver opens.</summary>
    public class FileProvider : ContentProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + "/root" + new Uri(file.AbsolutePath).AbsolutePath);
    }
}

namespace Android.Support.V4.Content
{
    using View = global::Android.Views.View;
    public static class ContextCompat
    {
        /// <summary>
        /// Always Granted in this stub, while the real ContextCompat checks whether the app holds
        /// the permission.
        /// </summary>
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => Android.Content.PM.Permission.Granted;
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => new Android.Content.Res.ColorStateList(new[] { new int[0] }, new[] { GetColor(context, id) });
        /// <summary>
        /// Always calls StartService, while the real ContextCompat calls StartForegroundService
        /// from API 26 on.
        /// </summary>
        public static void StartForegroundService(Context context, Intent intent) => context.StartService(intent);
        public static Java.IO.File GetDataDir(Context context) => Android.App.AndroidHost.Directory("");
        public static Java.IO.File[] GetExternalFilesDirs(Context context, string type) => new[] { context.GetExternalFilesDir(type) };
    }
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
