// Stand-in for Xamarin's layout-binding runtime (Xamarin.Android.Design): the base class of the
// generated Binding.* classes, which find each view in the activity's or view's tree by id and cache it.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;

namespace Xamarin.Android.Design
{
    /// <summary>Called when a bound id is not in the client's tree; what it returns is used instead.</summary>
    public delegate global::Java.Lang.Object OnLayoutItemNotFoundHandler(int resourceId, Type expectedViewType);

    public abstract class LayoutBinding
    {
        readonly Activity boundActivity;
        readonly View boundView;
        readonly OnLayoutItemNotFoundHandler onLayoutItemNotFound;

        protected LayoutBinding(Activity client, OnLayoutItemNotFoundHandler itemNotFoundHandler = null)
        {
            boundActivity = client ?? throw new ArgumentNullException(nameof(client));
            onLayoutItemNotFound = itemNotFoundHandler;
        }

        protected LayoutBinding(View client, OnLayoutItemNotFoundHandler itemNotFoundHandler = null)
        {
            boundView = client ?? throw new ArgumentNullException(nameof(client));
            onLayoutItemNotFound = itemNotFoundHandler;
        }

        View Find(int resourceId) => boundActivity != null ? boundActivity.FindViewById(resourceId) : boundView.FindViewById(resourceId);

        /// <summary>
        /// Finds the view once and keeps it in the generated class's field. When the client has no such
        /// view, the handler's answer is used, or else a new default view of the type (outside the tree).
        /// </summary>
        protected T FindView<T>(int resourceId, ref T cachedField) where T : View
        {
            if (cachedField != null) return cachedField;
            var view = Find(resourceId) as T;
            if (view == null && onLayoutItemNotFound != null) view = onLayoutItemNotFound(resourceId, typeof(T)) as T;
            if (view == null)
            {
                var context = (global::Android.Content.Context)boundActivity ?? boundView.Context;
                var constructor = typeof(T).GetConstructor(new[] { typeof(global::Android.Content.Context) });
                if (constructor != null) view = (T)constructor.Invoke(new object[] { context });
            }
            return cachedField = view;
        }

        /// <summary>Finds a view by its id, or else by an android:tag equal to the id's name.</summary>
        protected View FindTaggedView(int resourceId)
        {
            TaggedViewsResolver.Ensure();
            var view = Find(resourceId);
            if (view != null) return view;
            var name = global::Android.Content.Res.ResourceLookup.NameOf("Id", resourceId);
            if (name == null) return null;
            var root = boundActivity != null ? boundActivity.Window.DecorView : boundView;
            return root?.FindViewWithTag(name);
        }
    }

    /// <summary>The Resource+Id types that tagged views are resolved against; generated classes add theirs.</summary>
    public static class TaggedViewsResolver
    {
        public static event Action EnsureResources;
        public static readonly List<string> ResourceTypes = new List<string>();

        internal static void Ensure()
        {
            var handlers = EnsureResources;
            EnsureResources = null;
            handlers?.Invoke();
        }
    }
}
