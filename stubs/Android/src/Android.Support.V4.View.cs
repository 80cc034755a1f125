// Stand-in for the support library's Android.Support.V4.View namespace: ViewPager with PagerAdapter
// (each page's fragment is placed in the pager), ViewCompat and MenuItemCompat helpers.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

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
        /// <summary>
        /// Calls Populate without asking GetItemPosition, which the real ViewPager uses to move or
        /// drop pages.
        /// </summary>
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
        /// <summary>
        /// PageScrolled and PageScrollStateChanged, and the matching listener methods, are never
        /// raised in this stub, unlike the real ViewPager during scrolling.
        /// </summary>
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

        /// <summary>
        /// Kept but not used, since Populate creates every page, while the real ViewPager creates
        /// only the pages within this many of the current one.
        /// </summary>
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
