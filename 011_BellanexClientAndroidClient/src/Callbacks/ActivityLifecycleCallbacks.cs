/*
 * Implements Android's activity lifecycle callback interface as a Java-backed object. Only the
 * resume event does anything: it marks the Main application as in the foreground. Every other
 * callback is empty, so nothing here ever sets the flag back to false.
 */
using Android.App;
using Android.OS;

namespace Bellanex.Client.AndroidClient.Callbacks
{
    public class ActivityLifecycleCallbacks : Java.Lang.Object, Application.IActivityLifecycleCallbacks
    {
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {

        }

        public void OnActivityDestroyed(Activity activity)
        {

        }

        public void OnActivityPaused(Activity activity)
        {

        }

        public void OnActivityResumed(Activity activity)
        {
            // The pattern match skips activities with no application, and applications that are
            // not Main.
            if (activity?.Application is Main app)
            {
                app.IsInForeground = true;
            }
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {

        }

        public void OnActivityStarted(Activity activity)
        {

        }

        public void OnActivityStopped(Activity activity)
        {

        }
    }
}
