// Stand-in for Plugin.CurrentActivity (CrossCurrentActivity): Init registers activity lifecycle
// callbacks on the application, and they keep the activity last created, started or resumed.
using System;
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        /// <summary>
        /// Init takes only the Application here; the real plugin also has an Init overload that
        /// takes an Activity and a Bundle.
        /// </summary>
        void Init(Application application);
    }

    public static class CrossCurrentActivity
    {
        static readonly Lazy<ICurrentActivity> implementation = new Lazy<ICurrentActivity>(() => new CurrentActivityImplementation());

        public static bool IsSupported => true;

        public static ICurrentActivity Current => implementation.Value;
    }

    public class CurrentActivityImplementation : ICurrentActivity
    {
        WeakReference<Activity> activity;

        public Activity Activity
        {
            get => activity != null && activity.TryGetTarget(out var a) ? a : null;
            set => activity = value == null ? null : new WeakReference<Activity>(value);
        }

        public void Init(Application application)
        {
            application.RegisterActivityLifecycleCallbacks(new Callbacks(this));
        }

        sealed class Callbacks : Java.Lang.Object, Application.IActivityLifecycleCallbacks
        {
            readonly CurrentActivityImplementation owner;

            public Callbacks(CurrentActivityImplementation owner) { this.owner = owner; }

            public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => owner.Activity = activity;
            public void OnActivityStarted(Activity activity) => owner.Activity = activity;
            public void OnActivityResumed(Activity activity) => owner.Activity = activity;
            public void OnActivityPaused(Activity activity) { }
            public void OnActivityStopped(Activity activity) { }
            public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }

            public void OnActivityDestroyed(Activity activity)
            {
                if (owner.Activity == activity) owner.Activity = null;
            }
        }
    }
}
