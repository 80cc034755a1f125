/*
 * Starts an activity from an intent only when the package manager resolves an activity for it.
 * Otherwise it shows the caller's message as a long toast, so the start is never attempted. The
 * second method works the same way for starts that return a result, passing requestCode on to
 * StartActivityForResult.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Bellanex.Client.AndroidClient.Activities;
using Environment = Android.OS.Environment;

namespace Bellanex.Client.AndroidClient.Utilities
{
    internal static class ActivityHelpers
    {
        public static void SafeStartActivity(Context context, Intent intent, string errorMessage)
        {
            if (intent.ResolveActivity(context.PackageManager) != null)
                context.StartActivity(intent);
            else
                Toast.MakeText(context, errorMessage, ToastLength.Long).Show();
        }

        public static void SafeStartActivityForResult(Activity activity, Intent intent, int requestCode,
            string errorMessage)
        {
            if (intent.ResolveActivity(activity.PackageManager) != null)
                activity.StartActivityForResult(intent, requestCode);
            else
                Toast.MakeText(activity, errorMessage, ToastLength.Long).Show();
        }
    }
}
