// Stand-in for DavideSteduto.FlexibleAdapter.Common, .Helpers, .FastScroller, .UI and .Adapters (the
// FlexibleAdapter library's binding): the layout manager, item decoration, empty view helper and
// fast scroller that the app's lists use.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DavideSteduto.FlexibleAdapter.Common
{
    public interface IFlexibleLayoutManager : IJavaObject
    {
        int FindFirstCompletelyVisibleItemPosition();
        int FindLastCompletelyVisibleItemPosition();
        int FindFirstVisibleItemPosition();
        int FindLastVisibleItemPosition();
    }

    /// <summary>A linear layout manager; scrolling to a position is the stand-in list's own.</summary>
    public class SmoothScrollLinearLayoutManager : LinearLayoutManager, IFlexibleLayoutManager
    {
        public SmoothScrollLinearLayoutManager(Context context) : base(context)
        {
        }

        public SmoothScrollLinearLayoutManager(Context context, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
        }
    }

    /// <summary>Dividers and edges between rows: kept as set, there is no drawing here.</summary>
    public class FlexibleItemDecoration : RecyclerView.ItemDecoration
    {
        readonly List<int> dividerViewTypes = new List<int>();

        public FlexibleItemDecoration(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public bool HasDivider { get; private set; }

        public bool HasEdge { get; private set; }

        public IReadOnlyList<int> DividerViewTypes => dividerViewTypes;

        /// <summary>The default divider, after the rows of the view types given (all rows when none are).</summary>
        public FlexibleItemDecoration WithDefaultDivider(params Java.Lang.Integer[] viewTypes)
        {
            HasDivider = true;
            dividerViewTypes.AddRange((viewTypes ?? new Java.Lang.Integer[0]).Select(x => x.IntValue()));
            return this;
        }

        public FlexibleItemDecoration WithEdge(bool withEdge)
        {
            HasEdge = withEdge;
            return this;
        }
    }
}

namespace DavideSteduto.FlexibleAdapter.Helpers
{
    /// <summary>Shows the empty view while the adapter has no rows, and hides it otherwise.</summary>
    public class EmptyViewHelper : Java.Lang.Object, FlexibleAdapter.IOnUpdateListener
    {
        readonly View emptyView;

        EmptyViewHelper(View emptyView)
        {
            this.emptyView = emptyView;
        }

        public static EmptyViewHelper Create(FlexibleAdapter adapter, View emptyView)
        {
            var helper = new EmptyViewHelper(emptyView);
            adapter.AddListener(helper);
            return helper;
        }

        public void OnUpdateEmptyView(int size)
        {
            if (emptyView != null)
                emptyView.Visibility = size > 0 ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}

namespace DavideSteduto.FlexibleAdapter.FastScroller
{
    /// <summary>The fast scroll bar beside a list; its bubble shows the adapter's bubble text.</summary>
    public class FastScroller : FrameLayout
    {
        public FastScroller(Context context) : base(context)
        {
        }

        public FastScroller(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FlexibleAdapter Adapter { get; private set; }

        public void SetAdapter(FlexibleAdapter adapter) => Adapter = adapter;

        /// <summary>The bubble text for the row the bar points at.</summary>
        public string BubbleText(int position) => Adapter?.OnCreateBubbleText(position);
    }
}

namespace DavideSteduto.FlexibleAdapter.UI
{
    /// <summary>The library's UI namespace: the app imports it and uses none of its types.</summary>
    static class NamespaceMarker
    {
    }
}

namespace DavideSteduto.FlexibleAdapter.Adapters
{
    /// <summary>The library's Adapters namespace: the app imports it and uses none of its types.</summary>
    static class NamespaceMarker
    {
    }
}
