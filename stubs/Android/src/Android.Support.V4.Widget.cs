// Stand-in for the support library's Android.Support.V4.Widget namespace: SwipeRefreshLayout,
// ContentLoadingProgressBar and NestedScrollView.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.Widget
{
    using View = global::Android.Views.View;
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        /// <summary>
        /// Both color setters are ignored here, unlike the support library, where they set the
        /// spinner's colors.
        /// </summary>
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
        /// <summary>
        /// Show and Hide change visibility at once here; the support library delays showing and
        /// keeps a shown bar up for a minimum time.
        /// </summary>
        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
    }

    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
