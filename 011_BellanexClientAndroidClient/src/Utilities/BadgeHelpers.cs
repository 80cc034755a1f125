/*
 * Resets the app's launcher badge count to zero through a content provider call, only when
 * OSHelpers reports the matching launcher; any failure is swallowed.
 */
using Android.Content;
using Android.OS;
using Android.Net;

namespace Bellanex.Client.AndroidClient.Utilities
{
	public static class BadgeHelpers {
		internal static void ClearBadge(Context context)
		{
			try
			{
				// Galvorio / Honor EMUI 3.0 and higher
				if (OSHelpers.IsRunningEMUI())
				{
					Bundle extra = new Bundle();
					extra.PutString("package", "com.bellanex.android");
					extra.PutString("class", "com.bellanex.android.SplashActivity");
					extra.PutInt("badgenumber", 0);
					// A null context or resolver skips the call silently.
					context?.ContentResolver?.Call(Uri.Parse("content://com.galvorio.android.launcher.settings/badge/"), "change_badge", null, extra);
				}
			}
			catch { }
		}
	}
}
