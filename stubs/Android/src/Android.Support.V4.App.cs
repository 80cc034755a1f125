// Stand-in for the Android support library's Android.Support.V4.App namespace (Xamarin.Android.Support
// .Fragment / .Compat): Fragment with virtual, empty lifecycle methods, DialogFragment, FragmentActivity
// (its fragments follow its lifecycle and get the results they asked for), a FragmentManager whose
// transactions run the fragments' lifecycle and place their views, the pager adapters, ActivityCompat
// (permissions granted), NotificationCompat (its builder keeps what is posted), ShareCompat, TaskStackBuilder.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityDefault = 0;
        public const int PriorityHigh = 1;
        public const int PriorityLow = -1;
        public const int VisibilityPrivate = 0;
        public const int VisibilityPublic = 1;
        public const int VisibilitySecret = -1;

        /// <summary>Builds a notification with its channel, title, text and content intent; nothing is shown on this machine.</summary>
        public class Builder : Java.Lang.Object
        {
            string channelId, title, text;
            Android.App.PendingIntent contentIntent;
            public Builder(Context context, string channelId) { this.channelId = channelId; }
            public Builder(Context context) { }
            public Builder SetContentTitle(string title) { this.title = title; return this; }
            public Builder SetContentTitle(Java.Lang.ICharSequence title) => SetContentTitle(title?.ToString());
            public Builder SetContentText(string text) { this.text = text; return this; }
            public Builder SetContentText(Java.Lang.ICharSequence text) => SetContentText(text?.ToString());
            /// <summary>
            /// From here on, setters other than the title, text, content intent and channel are
            /// ignored in this stub, while the real NotificationCompat.Builder keeps each of them
            /// for the built notification.
            /// </summary>
            public Builder SetTicker(string tickerText) => this;
            public Builder SetTicker(Java.Lang.ICharSequence tickerText) => this;
            public Builder SetPriority(int pri) => this;
            public Builder SetVisibility(int visibility) => this;
            public Builder SetDefaults(int defaults) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetContentIntent(Android.App.PendingIntent intent) { contentIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetOngoing(bool ongoing) => this;
            public Builder SetNumber(int number) => this;
            public Builder SetChannelId(string channelId) { this.channelId = channelId; return this; }
            public Builder SetWhen(long when) => this;
            public Builder SetShowWhen(bool show) => this;
            public Builder SetProgress(int max, int progress, bool indeterminate) => this;
            public Android.App.Notification Build()
            {
                var notification = new Android.App.Notification { ChannelId = channelId, ContentIntent = contentIntent };
                notification.Extras.PutString(Android.App.Notification.ExtraTitle, title);
                notification.Extras.PutString(Android.App.Notification.ExtraText, text);
                return notification;
            }
        }
    }
}

namespace Android.Support.V4.App
{
    using View = global::Android.Views.View;
    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Bundle Arguments { get; set; }
        public View View { get; internal set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public bool IsAdded => Activity != null && !IsRemoving;
        public bool IsRemoving { get; internal set; }
        public bool IsDetached { get; internal set; }
        public bool IsVisible => IsAdded && !IsHidden && View != null;
        public bool IsHidden { get; internal set; }
        public bool IsResumed { get; internal set; }
        public virtual bool UserVisibleHint { get; set; } = true;
        public bool RetainInstance { get; set; }
        public bool HasOptionsMenu { get; private set; }
        public Fragment ParentFragment { get; internal set; }
        /// <summary>
        /// When the fragment is detached, this falls back to a shared Resources instance, while the
        /// real Fragment throws IllegalStateException.
        /// </summary>
        public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.Content.Res.Resources.Instance;
        public FragmentManager FragmentManager => Activity?.SupportFragmentManager;
        FragmentManager childManager;
        public FragmentManager ChildFragmentManager => childManager ?? (childManager = new FragmentManager(() => Activity, this) { State = state });
        public LayoutInflater LayoutInflater => new LayoutInflater(Activity);

        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment not attached to an activity.");
        public Context RequireContext() => RequireActivity();

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }

        /// <summary>
        /// Without an activity this starts from the application, while the real Fragment throws
        /// IllegalStateException when it is not attached.
        /// </summary>
        public void StartActivity(Intent intent) => (Activity ?? (Context)AndroidHost.Application).StartActivity(intent);
        /// <summary>Started by the activity, which hands the result to this fragment.</summary>
        public void StartActivityForResult(Intent intent, int requestCode) => RequireActivity().StartActivityFromFragment(this, intent, requestCode);
        /// <summary>
        /// Answers at once, with all permissions granted and without asking the user, while the
        /// real Fragment shows the system request and calls back later.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Android.Content.PM.Permission.Granted).ToArray());

        /// <summary>0 created, 1 started, 2 resumed: where the fragment is in its lifecycle.</summary>
        int state;

        /// <summary>Runs the fragment's creation steps as the host would when it is added, then brings it to the given state.</summary>
        internal void Attach(FragmentActivity activity, ViewGroup container, int target)
        {
            Activity = activity;
            IsRemoving = false;
            OnAttach(activity);
            OnCreate(null);
            View = OnCreateView(new LayoutInflater(activity), container, null);
            if (View != null) { container?.AddView(View); OnViewCreated(View, null); }
            OnActivityCreated(null);
            MoveTo(target);
        }

        /// <summary>Starts, resumes, pauses or stops the fragment, then its children, to reach the state.</summary>
        internal void MoveTo(int target)
        {
            if (state < 1 && target >= 1) { state = 1; OnStart(); }
            if (state < 2 && target >= 2) { state = 2; OnResume(); IsResumed = true; }
            if (state > 1 && target <= 1) { state = 1; IsResumed = false; OnPause(); }
            if (state > 0 && target <= 0) { state = 0; OnStop(); }
            childManager?.MoveTo(target);
        }

        internal void Detach()
        {
            IsRemoving = true;
            MoveTo(0);
            childManager?.RemoveAll();
            if (View != null) { (View.Parent as ViewGroup)?.RemoveView(View); OnDestroyView(); View = null; }
            OnDestroy();
            OnDetach();
            Activity = null;
        }

        public class SavedState : Java.Lang.Object { }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;
        public int Theme { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public virtual void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();
        public virtual int Show(FragmentTransaction transaction, string tag) { transaction.Add(this, tag); return transaction.Commit(); }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (ShowsDialog) { Dialog = OnCreateDialog(savedInstanceState); if (View != null) Dialog?.SetContentView(View); }
        }

        /// <summary>The dialog shows when the fragment starts, as the host does.</summary>
        public override void OnStart()
        {
            base.OnStart();
            Dialog?.Show();
        }

        public virtual void Dismiss() { Dialog?.Dismiss(); FragmentManager?.BeginTransaction().Remove(this).Commit(); }
        public virtual void DismissAllowingStateLoss() => Dismiss();
        public virtual void OnDismiss(IDialogInterface dialog) { }
        public virtual void OnCancel(IDialogInterface dialog) { }
        /// <summary>
        /// Only the theme is kept and the style argument is ignored, while the real DialogFragment
        /// stores both.
        /// </summary>
        public void SetStyle(int style, int theme) { Theme = theme; }
    }

    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager manager;

        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentManager SupportFragmentManager => manager ?? (manager = new FragmentManager(() => this, null));
        readonly List<Fragment> requesters = new List<Fragment>();

        public virtual void OnAttachFragment(Fragment fragment) { }
        public void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();

        /// <summary>The fragments follow the activity's start, resume, pause, stop and destroy.</summary>
        protected override void OnStart() { base.OnStart(); SupportFragmentManager.MoveTo(1); }
        protected override void OnResume() { base.OnResume(); SupportFragmentManager.MoveTo(2); }
        protected override void OnPause() { SupportFragmentManager.MoveTo(1); base.OnPause(); }
        protected override void OnStop() { SupportFragmentManager.MoveTo(0); base.OnStop(); }
        protected override void OnDestroy() { SupportFragmentManager.RemoveAll(); base.OnDestroy(); }

        /// <summary>Starts the activity for a fragment: the request code carries which fragment asked (from 1, in the upper 16 bits).</summary>
        internal void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
        {
            int index;
            lock (requesters)
            {
                if (!requesters.Contains(fragment)) requesters.Add(fragment);
                index = requesters.IndexOf(fragment) + 1;
            }
            // Bits of the request code above the lower 16 are dropped here, while the real
            // FragmentActivity throws IllegalArgumentException for them.
            StartActivityForResult(intent, (index << 16) + (requestCode & 0xffff));
        }

        /// <summary>A result for a fragment goes to that fragment.</summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            Fragment fragment;
            lock (requesters) fragment = requesters.ElementAtOrDefault((requestCode >> 16) - 1);
            if (fragment != null) fragment.OnActivityResult(requestCode & 0xffff, (int)resultCode, data);
            else base.OnActivityResult(requestCode, resultCode, data);
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Func<FragmentActivity> activity;
        readonly Fragment parent;
        internal readonly List<Fragment> fragments = new List<Fragment>();

        internal FragmentManager(Func<FragmentActivity> activity, Fragment parent) { this.activity = activity; this.parent = parent; }

        internal FragmentActivity Activity => activity();
        /// <summary>The state (Fragment.MoveTo's) that its fragments are brought to.</summary>
        internal int State { get; set; }

        internal void MoveTo(int target)
        {
            State = target;
            foreach (var fragment in fragments.ToList()) fragment.MoveTo(target);
        }

        internal void RemoveAll()
        {
            foreach (var fragment in fragments.ToList()) { fragments.Remove(fragment); fragment.Detach(); }
        }

        internal ViewGroup Container(int id) => (parent?.View ?? Activity?.Window.DecorView)?.FindViewById(id) as ViewGroup;

        public IList<Fragment> Fragments => fragments.ToList();

        /// <summary>Adds a fragment with its view placed in the given container (a pager page).</summary>
        internal void AddTo(Fragment fragment, ViewGroup container)
        {
            fragment.Id = container.Id;
            fragment.ParentFragment = parent;
            fragments.Add(fragment);
            fragment.Attach(Activity, container, State);
            Activity?.OnAttachFragment(fragment);
        }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this, parent);
        /// <summary>
        /// Returns the earliest added match, while the real FragmentManager searches from the most
        /// recently added fragment.
        /// </summary>
        public Fragment FindFragmentByTag(string tag) => fragments.FirstOrDefault(f => f.Tag == tag);
        public Fragment FindFragmentById(int id) => fragments.LastOrDefault(f => f.Id == id);
        /// <summary>
        /// Transactions here run at commit, so nothing is ever pending. The back stack calls do
        /// nothing and its count stays 0, unlike the real FragmentManager.
        /// </summary>
        public bool ExecutePendingTransactions() => false;
        public void PopBackStack() { }
        public bool PopBackStackImmediate() => false;
        public int BackStackEntryCount => 0;
    }

    /// <summary>Transactions run at Commit: added fragments are created and their views placed in the container.</summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly Fragment parent;
        readonly List<Action> steps = new List<Action>();

        internal FragmentTransaction(FragmentManager manager, Fragment parent) { this.manager = manager; this.parent = parent; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            steps.Add(() =>
            {
                fragment.Id = containerViewId;
                fragment.Tag = tag;
                fragment.ParentFragment = parent;
                manager.fragments.Add(fragment);
                fragment.Attach(manager.Activity, containerViewId == 0 ? null : manager.Container(containerViewId), manager.State);
                manager.Activity?.OnAttachFragment(fragment);
            });
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            steps.Add(() =>
            {
                foreach (var old in manager.fragments.Where(f => f.Id == containerViewId).ToList())
                {
                    manager.fragments.Remove(old);
                    old.Detach();
                }
            });
            return Add(containerViewId, fragment, tag);
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            steps.Add(() => { if (manager.fragments.Remove(fragment)) fragment.Detach(); });
            return this;
        }

        public FragmentTransaction Hide(Fragment fragment)
        {
            steps.Add(() => { if (!fragment.IsHidden) { fragment.IsHidden = true; if (fragment.View != null) fragment.View.Visibility = ViewStates.Gone; fragment.OnHiddenChanged(true); } });
            return this;
        }

        public FragmentTransaction Show(Fragment fragment)
        {
            steps.Add(() => { if (fragment.IsHidden) { fragment.IsHidden = false; if (fragment.View != null) fragment.View.Visibility = ViewStates.Visible; fragment.OnHiddenChanged(false); } });
            return this;
        }

        /// <summary>
        /// Attach and Detach only set the flag, while the real transaction destroys the fragment's
        /// view on detach and rebuilds it on attach.
        /// </summary>
        public FragmentTransaction Attach(Fragment fragment) { steps.Add(() => fragment.IsDetached = false); return this; }
        public FragmentTransaction Detach(Fragment fragment) { steps.Add(() => fragment.IsDetached = true); return this; }
        /// <summary>
        /// The back stack name, the transition and the animations are ignored in this stub.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) => this;
        public const int TransitFragmentOpen = 4097;
        public const int TransitFragmentClose = 8194;
        public FragmentTransaction SetTransition(int transit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        /// <summary>
        /// The steps run at once, in order, and 0 is returned, while the real Commit schedules the
        /// transaction to run later on the main thread.
        /// </summary>
        public int Commit() { foreach (var step in steps) step(); steps.Clear(); return 0; }
        public int CommitAllowingStateLoss() => Commit();
        public void CommitNow() => Commit();
        public void CommitNowAllowingStateLoss() => Commit();
    }

    /// <summary>Permission checks and requests: everything is granted on this machine.</summary>
    public class TaskStackBuilder : Java.Lang.Object
    {
        readonly List<Intent> intents = new List<Intent>();
        TaskStackBuilder() { }
        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder();
        public TaskStackBuilder AddNextIntent(Intent nextIntent) { intents.Add(nextIntent); return this; }
        /// <summary>
        /// No parent activities are added, unlike the real TaskStackBuilder, which adds the parent
        /// stack declared in the manifest.
        /// </summary>
        public TaskStackBuilder AddNextIntentWithParentStack(Intent nextIntent) => AddNextIntent(nextIntent);
        public Intent[] GetIntents() => intents.ToArray();
    }

    public static class ShareCompat
    {
        public class IntentBuilder : Java.Lang.Object
        {
            readonly Intent intent = new Intent(Intent.ActionSend);
            IntentBuilder() { }
            public static IntentBuilder From(Android.App.Activity launchingActivity) => new IntentBuilder();
            public IntentBuilder SetType(string mimeType) { intent.SetType(mimeType); return this; }
            public IntentBuilder SetText(string text) { intent.PutExtra(Intent.ExtraText, text); return this; }
            public IntentBuilder SetText(Java.Lang.ICharSequence text) => SetText(text?.ToString());
            public IntentBuilder SetSubject(string subject) { intent.PutExtra(Intent.ExtraSubject, subject); return this; }
            public IntentBuilder SetStream(Android.Net.Uri streamUri) { intent.PutExtra(Intent.ExtraStream, streamUri); return this; }
            /// <summary>
            /// The title is ignored, so StartChooser always creates the chooser with an empty
            /// title.
            /// </summary>
            public IntentBuilder SetChooserTitle(string title) => this;
            public Intent Intent => intent;
            public void StartChooser() => AndroidHost.RecordActivity(AndroidHost.Application, Intent.CreateChooser(intent, ""), -1);
        }
    }

    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        /// <summary>
        /// Always false here, while the real ActivityCompat can return true after the user has
        /// denied the permission.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
        public static void FinishAffinity(Android.App.Activity activity) => activity.FinishAffinity();
    }
}

namespace Android.Support.V4.App
{
    using View = global::Android.Views.View;
    /// <summary>Each page is its fragment, added to the pager through the fragment manager.</summary>
    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager manager;

        protected FragmentPagerAdapter(FragmentManager fm) { manager = fm; }

        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;

        /// <summary>
        /// Fragments are only added here and never detached, while the real FragmentPagerAdapter
        /// detaches those far from the current page.
        /// </summary>
        internal override void Instantiate(Android.Support.V4.View.ViewPager pager, int position)
        {
            var fragment = GetItem(position);
            if (fragment != null && !manager.fragments.Contains(fragment)) manager.AddTo(fragment, pager);
        }

        internal override void SetPrimary(int position)
        {
            for (var i = 0; i < Count; i++)
            {
                var fragment = GetItem(i);
                if (fragment != null) fragment.UserVisibleHint = i == position;
            }
        }
    }

    public abstract class FragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager manager;

        protected FragmentStatePagerAdapter(FragmentManager fm) { manager = fm; }

        public abstract Fragment GetItem(int position);

        /// <summary>
        /// Every page's fragment stays added, while the real FragmentStatePagerAdapter removes
        /// fragments of pages beyond the offscreen limit and saves their state.
        /// </summary>
        internal override void Instantiate(Android.Support.V4.View.ViewPager pager, int position)
        {
            var fragment = GetItem(position);
            if (fragment != null && !manager.fragments.Contains(fragment)) manager.AddTo(fragment, pager);
        }

        internal override void SetPrimary(int position)
        {
            for (var i = 0; i < Count; i++)
            {
                var fragment = GetItem(i);
                if (fragment != null) fragment.UserVisibleHint = i == position;
            }
        }
    }
}
