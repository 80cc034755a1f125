// Stand-in for the support preferences library (Android.Support.V7.Preferences) and
// Android.Preferences: PreferenceManager gives the app's default SharedPreferences store.
using Android.Content.Res;
using Android.Content;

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
