// Stand-in for the support library's Android.Support.V7.Widget namespaces (RecyclerView, AppCompat,
// CardView): RecyclerView creates and binds a holder for each item of its adapter whenever the
// adapter is set or notifies a change (nothing is drawn); the AppCompat widgets, Toolbar, SearchView,
// PopupMenu with its menu, ItemTouchHelper.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    using View = global::Android.Views.View;
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        LayoutManager layoutManager;
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
        readonly List<ViewHolder> holders = new List<ViewHolder>();

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public const int NoPosition = -1;
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;

        public Adapter GetAdapter() => adapter;
        public virtual void SetAdapter(Adapter value)
        {
            adapter?.Detach(this);
            adapter = value;
            adapter?.Attach(this);
            Populate();
        }

        public LayoutManager GetLayoutManager() => layoutManager;
        public virtual void SetLayoutManager(LayoutManager layout) { layoutManager = layout; if (layout != null) layout.RecyclerView = this; }

        public ItemAnimator GetItemAnimator() => itemAnimator;
        public void SetItemAnimator(ItemAnimator animator) => itemAnimator = animator;
        ItemAnimator itemAnimator = new DefaultItemAnimator();

        public bool HasFixedSize { get; set; }
        public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;
        public bool NestedScrollingEnabled { get; set; } = true;
        /// <summary>
        /// Always idle here, since nothing ever scrolls; the support library reports dragging or
        /// settling while a scroll runs.
        /// </summary>
        public int ScrollState => ScrollStateIdle;
        public void SetItemViewCacheSize(int size) { }

        /// <summary>
        /// Decorations are only kept here: none is asked for offsets or drawn, unlike the support
        /// library.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor) => decorations.Add(decor);
        public void RemoveItemDecoration(ItemDecoration decor) => decorations.Remove(decor);
        public void AddOnScrollListener(OnScrollListener listener) => scrollListeners.Add(listener);
        public void RemoveOnScrollListener(OnScrollListener listener) => scrollListeners.Remove(listener);
        public void ClearOnScrollListeners() => scrollListeners.Clear();

        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        public class ScrollChangeEventArgs : EventArgs { }

        public virtual void ScrollToPosition(int position) => layoutManager?.ScrollToPosition(position);
        /// <summary>Scrolls at once; the scroll listeners hear it settle and come to rest (idle), as after a smooth scroll.</summary>
        public virtual void SmoothScrollToPosition(int position)
        {
            ScrollToPosition(position);
            foreach (var l in scrollListeners.ToArray()) { l.OnScrollStateChanged(this, ScrollStateSettling); l.OnScrollStateChanged(this, ScrollStateIdle); }
        }
        /// <summary>
        /// Only tells the scroll listeners: no view moves and the layout manager's first position
        /// stays as it was, whereas the support library scrolls the content and reports what it
        /// actually moved.
        /// </summary>
        public void ScrollBy(int x, int y) { foreach (var l in scrollListeners.ToArray()) l.OnScrolled(this, x, y); }
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
        public void StopScroll() { }

        public ViewHolder FindViewHolderForAdapterPosition(int position) => holders.FirstOrDefault(h => h.AdapterPosition == position);
        public ViewHolder FindViewHolderForLayoutPosition(int position) => FindViewHolderForAdapterPosition(position);
        public ViewHolder FindContainingViewHolder(View view) { for (var v = view; v != null; v = v.Parent as View) { var h = holders.FirstOrDefault(x => x.ItemView == v); if (h != null) return h; } return null; }
        public ViewHolder GetChildViewHolder(View child) => holders.FirstOrDefault(h => h.ItemView == child);
        public int GetChildAdapterPosition(View child) => GetChildViewHolder(child)?.AdapterPosition ?? NoPosition;
        public int GetChildLayoutPosition(View child) => GetChildAdapterPosition(child);

        /// <summary>Creates and binds one holder per adapter item, in order, as this view's children.</summary>
        internal void Populate()
        {
            // Each rebuild recycles every old holder and creates a fresh one for each item, so
            // holders are never reused and offscreen items are bound too; the support library
            // binds only what it lays out and reuses recycled holders.
            foreach (var holder in holders) adapter?.OnViewRecycled(holder);
            holders.Clear();
            RemoveAllViews();
            if (adapter == null) return;
            var count = adapter.ItemCount;
            for (var i = 0; i < count; i++)
            {
                var type = adapter.GetItemViewType(i);
                var holder = adapter.OnCreateViewHolder(this, type);
                holder.ItemViewType = type;
                holder.position = i;
                holder.owner = this;
                // Payloads are always an empty list here, so the payload given to
                // NotifyItemChanged never reaches the adapter.
                adapter.OnBindViewHolder(holder, i, new List<Java.Lang.Object>());
                holders.Add(holder);
                AddView(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            readonly List<RecyclerView> views = new List<RecyclerView>();
            readonly List<AdapterDataObserver> observers = new List<AdapterDataObserver>();

            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;
            public bool HasStableIds { get; set; }
            public virtual void OnViewRecycled(ViewHolder holder) { }
            public virtual void OnViewAttachedToWindow(ViewHolder holder) { }
            public virtual void OnViewDetachedFromWindow(ViewHolder holder) { }
            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView) { }
            public void RegisterAdapterDataObserver(AdapterDataObserver observer) => observers.Add(observer);
            public void UnregisterAdapterDataObserver(AdapterDataObserver observer) => observers.Remove(observer);

            internal void Attach(RecyclerView view) { views.Add(view); OnAttachedToRecyclerView(view); }
            internal void Detach(RecyclerView view) { views.Remove(view); OnDetachedFromRecyclerView(view); }

            /// <summary>
            /// Every notification, whatever its range, rebuilds each attached view in full and
            /// gives observers only OnChanged; the support library passes the range to the matching
            /// observer callback.
            /// </summary>
            void Changed() { foreach (var v in views.ToArray()) v.Populate(); foreach (var o in observers.ToArray()) o.OnChanged(); }

            public void NotifyDataSetChanged() => Changed();
            public void NotifyItemChanged(int position) => Changed();
            public void NotifyItemChanged(int position, Java.Lang.Object payload) => Changed();
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Changed();
            public void NotifyItemRangeChanged(int positionStart, int itemCount, Java.Lang.Object payload) => Changed();
            public void NotifyItemInserted(int position) => Changed();
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Changed();
            public void NotifyItemRemoved(int position) => Changed();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Changed();
            public void NotifyItemMoved(int fromPosition, int toPosition) => Changed();
        }

        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            public virtual void OnChanged() { }
            public virtual void OnItemRangeChanged(int positionStart, int itemCount) { }
            public virtual void OnItemRangeInserted(int positionStart, int itemCount) { }
            public virtual void OnItemRangeRemoved(int positionStart, int itemCount) { }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            internal int position = NoPosition;
            internal RecyclerView owner;
            bool recyclable = true;

            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView)); }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public View ItemView { get; set; }
            public int AdapterPosition => position;
            public int LayoutPosition => position;
            public int OldPosition => NoPosition;
            public int Position => position;
            public long ItemId => owner?.adapter?.GetItemId(position) ?? -1;
            public int ItemViewType { get; internal set; }
            public bool IsRecyclable => recyclable;
            public void SetIsRecyclable(bool value) => recyclable = value;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager() { }
            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            internal RecyclerView RecyclerView { get; set; }
            public int ChildCount => RecyclerView?.ChildCount ?? 0;
            public int ItemCount => RecyclerView?.adapter?.ItemCount ?? 0;
            public View GetChildAt(int index) => RecyclerView?.GetChildAt(index);
            public View FindViewByPosition(int position) => RecyclerView?.FindViewHolderForAdapterPosition(position)?.ItemView;
            public int GetPosition(View view) => RecyclerView?.GetChildAdapterPosition(view) ?? NoPosition;
            public virtual void ScrollToPosition(int position) { }
            public virtual void SmoothScrollToPosition(RecyclerView recyclerView, State state, int position) => ScrollToPosition(position);
            public virtual bool CanScrollVertically() => false;
            public virtual bool CanScrollHorizontally() => false;
            public virtual bool SupportsPredictiveItemAnimations() => false;
            /// <summary>
            /// Never called here, since Populate adds the children; the support library calls it to
            /// lay them out.
            /// </summary>
            public virtual void OnLayoutChildren(Recycler recycler, State state) { }
            public abstract LayoutParams GenerateDefaultLayoutParams();
        }

        public class Recycler : Java.Lang.Object { }
        public class State : Java.Lang.Object { public int ItemCount { get; set; } }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Android.Graphics.Rect outRect, View view, RecyclerView parent, State state) { }
            public virtual void OnDraw(Android.Graphics.Canvas c, RecyclerView parent, State state) { }
            public virtual void OnDrawOver(Android.Graphics.Canvas c, RecyclerView parent, State state) { }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }

        public abstract class ItemAnimator : Java.Lang.Object
        {
            public long AddDuration { get; set; }
            public long RemoveDuration { get; set; }
            public long ChangeDuration { get; set; }
            public long MoveDuration { get; set; }
        }
    }

    public class SimpleItemAnimator : RecyclerView.ItemAnimator
    {
        public bool SupportsChangeAnimations { get; set; } = true;
    }

    public class DefaultItemAnimator : SimpleItemAnimator { }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        int first;

        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int Orientation { get; set; }
        /// <summary>
        /// ReverseLayout and StackFromEnd are only stored here; the order of children and the
        /// visible positions ignore them.
        /// </summary>
        public bool ReverseLayout { get; set; }
        public bool StackFromEnd { get; set; }
        public override RecyclerView.LayoutParams GenerateDefaultLayoutParams() => new RecyclerView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        public override bool CanScrollVertically() => Orientation == Vertical;
        public override bool CanScrollHorizontally() => Orientation == Horizontal;
        /// <summary>
        /// Only records the clamped start for FindFirstVisibleItemPosition: with 10 items,
        /// ScrollToPosition(15) stores 15 and the first visible position reads as 9; a negative
        /// position stores 0.
        /// </summary>
        public override void ScrollToPosition(int position) => first = Math.Max(0, position);
        public void ScrollToPositionWithOffset(int position, int offset) => ScrollToPosition(position);

        // Every item is laid out, so every item counts as visible.
        public int FindFirstVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : Math.Min(first, ItemCount - 1);
        public int FindFirstCompletelyVisibleItemPosition() => FindFirstVisibleItemPosition();
        /// <summary>
        /// With every item laid out, this is the last item, or -1 (NoPosition) for an empty
        /// adapter, not the last one on screen as in the support library.
        /// </summary>
        public int FindLastVisibleItemPosition() => ItemCount - 1;
        public int FindLastCompletelyVisibleItemPosition() => ItemCount - 1;
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout) { SpanCount = spanCount; }
        /// <summary>
        /// Span count and span lookup are only stored; no grid is laid out and positions are
        /// reported as by LinearLayoutManager, unlike the support library's grid.
        /// </summary>
        public int SpanCount { get; set; }
        public SpanSizeLookup GetSpanSizeLookup() => lookup;
        public void SetSpanSizeLookup(SpanSizeLookup value) => lookup = value;
        SpanSizeLookup lookup;

        public abstract class SpanSizeLookup : Java.Lang.Object
        {
            public abstract int GetSpanSize(int position);
        }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        /// <summary>
        /// The orientation and drawable are ignored and nothing is drawn here, unlike the support
        /// library, which draws a divider between items.
        /// </summary>
        public DividerItemDecoration(Context context, int orientation) { }
        public void SetDrawable(Android.Graphics.Drawables.Drawable drawable) { }
    }

    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
        public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatImageButton : ImageButton
    {
        public AppCompatImageButton(Context context) : base(context) { }
        public AppCompatImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context) { }
        public AppCompatCheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public float CardElevation { get; set; }
        public float Radius { get; set; }
        public void SetCardBackgroundColor(Android.Graphics.Color color) { }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public string Title { get; set; }
        public string Subtitle { get; set; }
        public void SetTitle(int resId) => Title = Context.GetString(resId);
        public void SetSubtitle(int resId) => Subtitle = Context.GetString(resId);
        public void SetNavigationIcon(int resId) { }
        public void SetNavigationIcon(Android.Graphics.Drawables.Drawable icon) { }
        public void SetNavigationOnClickListener(IOnClickListener listener) => navigationListener = listener;
        IOnClickListener navigationListener;
        /// <summary>
        /// Does nothing here, so the toolbar has no menu items and MenuItemClick is never raised;
        /// the support library inflates the resource into the toolbar's menu.
        /// </summary>
        public void InflateMenu(int resId) { }

        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void PerformNavigationClick()
        {
            navigationListener?.OnClick(this);
            NavigationClick?.Invoke(this, new NavigationClickEventArgs(this));
        }

        public class NavigationClickEventArgs : EventArgs
        {
            public NavigationClickEventArgs(View view) { View = view; }
            public View View { get; }
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }
    }
}

namespace Android.Support.V7.Widget
{
    using View = global::Android.Views.View;
    public class SearchView : LinearLayoutCompat
    {
        IOnQueryTextListener listener;

        public SearchView(Context context) : base(context) { }
        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int InputType { get; set; }
        public int ImeOptions { get; set; }
        public string QueryHint { get; set; }
        public string Query { get; private set; } = "";
        public bool Iconified { get; set; } = true;
        public void SetSearchableInfo(Android.App.SearchableInfo searchable) { }
        public void SetOnQueryTextListener(IOnQueryTextListener l) => listener = l;
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        /// <summary>Sets the query as typing would: the listener hears the change, and the submit when asked.</summary>
        public void SetQuery(string query, bool submit)
        {
            Query = query ?? "";
            listener?.OnQueryTextChange(Query);
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, Query));
            if (!submit) return;
            // The listener's return values and the events' Handled flags are not read here; in the
            // support library a submit the listener does not handle launches the search.
            listener?.OnQueryTextSubmit(Query);
            QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(false, Query));
        }

        public interface IOnQueryTextListener : IJavaObject
        {
            bool OnQueryTextChange(string newText);
            bool OnQueryTextSubmit(string query);
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; }
            public bool Handled { get; set; }
            public string Query { get; }
        }
    }

    public class LinearLayoutCompat : ViewGroup
    {
        public LinearLayoutCompat(Context context) : base(context) { }
        public LinearLayoutCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatSpinner : Spinner
    {
        public AppCompatSpinner(Context context) : base(context) { }
        public AppCompatSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatSeekBar : SeekBar
    {
        public AppCompatSeekBar(Context context) : base(context) { }
        public AppCompatSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Space : View
    {
        public Space(Context context) : base(context) { }
        public Space(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>
    /// A popup menu with no screen: its menu is kept; while it shows it is in AndroidHost.PopupMenus;
    /// PerformItemClick fires MenuItemClick and closes it.
    /// </summary>
    public class PopupMenu : Java.Lang.Object
    {
        readonly Menu menu;

        public PopupMenu(Context context, View anchor) { Context = context; Anchor = anchor; menu = new Android.Support.V7.View.Menu.MenuBuilder(context) { Popup = this }; }
        public PopupMenu(Context context, View anchor, int gravity) : this(context, anchor) { }

        public Context Context { get; }
        public View Anchor { get; }
        public IMenu Menu => menu;
        public MenuInflater MenuInflater => new MenuInflater(Context);
        public bool IsShowing { get; private set; }
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;

        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, menu);
        public void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            Android.App.AndroidHost.RecordShown(Android.App.AndroidHost.PopupMenus, this);
        }

        public void Dismiss()
        {
            IsShowing = false;
            Android.App.AndroidHost.RecordHidden(Android.App.AndroidHost.PopupMenus, this);
            DismissEvent?.Invoke(this, new DismissEventArgs(this));
        }
        public void SetForceShowIcon(bool forceShowIcon) { }

        public bool PerformItemClick(int itemId)
        {
            var item = menu.FindItem(itemId);
            if (item == null) return false;
            var args = new MenuItemClickEventArgs(true, item);
            MenuItemClick?.Invoke(this, args);
            Dismiss();
            return args.Handled;
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        public class DismissEventArgs : EventArgs
        {
            public DismissEventArgs(PopupMenu menu) { Menu = menu; }
            public PopupMenu Menu { get; }
        }
    }

    public class ShareActionProvider : ActionProvider
    {
        public ShareActionProvider(Context context) : base(context) { }
        public Android.Content.Intent ShareIntent { get; private set; }
        public void SetShareIntent(Android.Content.Intent shareIntent) => ShareIntent = shareIntent;
    }
}

namespace Android.Support.V7.Widget.Helper
{
    using View = global::Android.Views.View;
    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1, Down = 2, Left = 4, Right = 8, Start = 16, End = 32;
        /// <summary>
        /// The callback is dropped and attaching does nothing, so no drag or swipe ever reaches
        /// OnMove or OnSwiped, unlike the support library, which handles touches on the attached
        /// list.
        /// </summary>
        public ItemTouchHelper(Callback callback) { }
        public void AttachToRecyclerView(RecyclerView recyclerView) { }

        public abstract class Callback : Java.Lang.Object
        {
            /// <summary>
            /// Packs differently from the support library: drag Up|Down (3) with swipe Left|Right
            /// (12) gives 3 | 12 &lt;&lt; 8 = 3075 here, while the support library also puts both
            /// in the low byte, swipe in the second and drag in the third, giving 199695.
            /// </summary>
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => dragFlags | swipeFlags << 8;
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
        }

        public abstract class SimpleCallback : Callback
        {
            protected SimpleCallback(int dragDirs, int swipeDirs) { DragDirs = dragDirs; SwipeDirs = swipeDirs; }
            public int DragDirs { get; }
            public int SwipeDirs { get; }
            public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => MakeMovementFlags(DragDirs, SwipeDirs);
        }
    }
}
