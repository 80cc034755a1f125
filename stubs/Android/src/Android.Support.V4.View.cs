// Stand-in for the Android support library's Android.Support.V4.View and Android.Support.V4.Widget
// namespaces (Xamarin.Android.Support.Core.UI / .Compat): ViewPager with PagerAdapter, which places
// each page's fragment in the pager; SwipeRefreshLayout; ContentLoadingProgressBar; ViewCompat and
// MenuItemCompat helpers.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.View
{
    using View = global::Android.Views.View;
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        internal ViewPager Pager { get; set; }

        public abstract int Count { get; }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public virtual void NotifyDataSetChanged() => Pager?.Populate();
        internal virtual void Instantiate(ViewPager pager, int position) { }
        internal virtual void SetPrimary(int position) { }
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        int currentItem;
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null) adapter.Pager = null;
                adapter = value;
                if (adapter != null) adapter.Pager = this;
                currentItem = 0;
                Populate();
            }
        }

        public int OffscreenPageLimit { get; set; } = 1;

        /// <summary>Changing the page fires PageSelected and the page change listeners.</summary>
        public int CurrentItem
        {
            get => currentItem;
            set => SetCurrentItem(value, true);
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0) return;
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            if (item == currentItem) return;
            currentItem = item;
            adapter.SetPrimary(item);
            foreach (var l in listeners.ToArray()) l.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => listeners.Remove(listener);
        public void ClearOnPageChangeListeners() => listeners.Clear();

        internal void Populate()
        {
            if (adapter == null) return;
            for (var i = 0; i < adapter.Count; i++) adapter.Instantiate(this, i);
            if (adapter.Count > 0) { currentItem = Math.Min(currentItem, adapter.Count - 1); adapter.SetPrimary(currentItem); }
        }

        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels) { Position = position; PositionOffset = positionOffset; PositionOffsetPixels = positionOffsetPixels; }
            public int Position { get; }
            public float PositionOffset { get; }
            public int PositionOffsetPixels { get; }
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state) { State = state; }
            public int State { get; }
        }
    }

    public static class ViewCompat
    {
        public static void SetNestedScrollingEnabled(Android.Views.View view, bool enabled) { if (view is Android.Support.V7.Widget.RecyclerView r) r.NestedScrollingEnabled = enabled; }
        public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;
        public static bool IsAttachedToWindow(Android.Views.View view) => view.IsAttachedToWindow;
    }

    public static class MenuItemCompat
    {
        public static ActionProvider GetActionProvider(IMenuItem item) => item.ActionProvider;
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

namespace Android.Support.V4.Widget
{
    using View = global::Android.Views.View;
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        public void SetColorSchemeResources(params int[] colorResIds) { }
        public void SetColorSchemeColors(params int[] colors) { }
        public void SetOnRefreshListener(IOnRefreshListener listener) => refreshListener = listener;
        IOnRefreshListener refreshListener;

        /// <summary>Starts a refresh as the user's pull would: Refreshing becomes true and Refresh fires.</summary>
        public void PerformRefresh()
        {
            Refreshing = true;
            refreshListener?.OnRefresh();
            Refresh?.Invoke(this, EventArgs.Empty);
        }

        public interface IOnRefreshListener : IJavaObject { void OnRefresh(); }
    }

    public class ContentLoadingProgressBar : ProgressBar
    {
        public ContentLoadingProgressBar(Context context) : base(context) { }
        public ContentLoadingProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
    }

    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
