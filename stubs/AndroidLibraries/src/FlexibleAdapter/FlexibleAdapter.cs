// Stand-in for DavideSteduto.FlexibleAdapter (the FlexibleAdapter library's binding): the adapter over a
// list of IFlexible items behind the app's lists. It keeps the items it was given, shows them (each
// header before the first item of its section, items filtered through IFilterable while a filter is
// set), creates and binds the items' view holders for the stand-in RecyclerView, keeps a selection,
// and asks an endless scroll listener for more when the last row is bound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Items;
using Object = Java.Lang.Object;

namespace DavideSteduto.FlexibleAdapter
{
    public abstract class SelectableAdapter : RecyclerView.Adapter
    {
        /// <summary>Selection modes.</summary>
        public static class Mode
        {
            public const int Idle = 0;
            public const int Single = 1;
            public const int Multi = 2;
        }

        /// <summary>The same selection modes, under the name the action mode code uses.</summary>
        public static class ActionMode
        {
            public const int Idle = Mode.Idle;
            public const int Single = Mode.Single;
            public const int Multi = Mode.Multi;
        }

        readonly SortedSet<int> selected = new SortedSet<int>();

        protected int SelectionMode { get; set; } = Mode.Idle;

        public bool IsSelected(int position) => selected.Contains(position);

        /// <summary>Selects or deselects the row; in single mode a new selection replaces the old one.</summary>
        public virtual void ToggleSelection(int position)
        {
            if (position < 0) return;
            if (!selected.Remove(position))
            {
                if (SelectionMode == Mode.Single) ClearSelection();
                selected.Add(position);
            }
            NotifyItemChanged(position);
        }

        public virtual void ClearSelection()
        {
            var old = selected.ToList();
            selected.Clear();
            foreach (var p in old) NotifyItemChanged(p);
        }

        public int SelectedItemCount => selected.Count;

        public IList<Java.Lang.Integer> SelectedPositions => selected.Select(p => new Java.Lang.Integer(p)).ToList();

        protected void ForgetSelection() => selected.Clear();
    }

    public class FlexibleAdapter : SelectableAdapter
    {
        public interface IOnItemClickListener
        {
            /// <returns>true when the click activates (selects) the row.</returns>
            bool OnItemClick(View view, int position);
        }

        public interface IOnItemLongClickListener
        {
            void OnItemLongClick(int position);
        }

        public interface IEndlessScrollListener
        {
            void NoMoreLoad(int newItemsSize);
            void OnLoadMore(int lastPosition, int currentPage);
        }

        public interface IOnUpdateListener
        {
            void OnUpdateEmptyView(int size);
        }

        public IOnItemClickListener MItemClickListener;
        public IOnItemLongClickListener MItemLongClickListener;
        public IOnUpdateListener MUpdateListener;

        /// <summary>What the app last handed in (all items, unfiltered).</summary>
        readonly List<IFlexible> original = new List<IFlexible>();

        /// <summary>What is shown, in order: headers included, filter applied.</summary>
        readonly List<IFlexible> items = new List<IFlexible>();

        readonly Dictionary<int, IFlexible> viewTypes = new Dictionary<int, IFlexible>();

        Object filter;
        Object lastFilter;
        RecyclerView recyclerView;
        readonly Dictionary<RecyclerView.ViewHolder, (IFlexible Item, int Position)> bound = new Dictionary<RecyclerView.ViewHolder, (IFlexible, int)>();

        IEndlessScrollListener endlessListener;
        IFlexible progressItem;
        bool endlessEnabled;
        bool loading;
        bool progressShown;
        int endlessPage;

        public FlexibleAdapter(IList items) : this(items, null)
        {
        }

        public FlexibleAdapter(IList items, Object listeners) : this(items, listeners, false)
        {
        }

        public FlexibleAdapter(IList items, Object listeners, bool stableIds)
        {
            if (items != null) original.AddRange(items.Cast<IFlexible>());
            Rebuild();
            AddListener(listeners);
        }

        /// <summary>Takes each listener interface that the object implements.</summary>
        public virtual FlexibleAdapter AddListener(Object listener)
        {
            if (listener is IOnItemClickListener click) MItemClickListener = click;
            if (listener is IOnItemLongClickListener longClick) MItemLongClickListener = longClick;
            if (listener is IOnUpdateListener update)
            {
                MUpdateListener = update;
                update.OnUpdateEmptyView(MainItemCount);
            }
            return this;
        }

        public int Mode
        {
            get => SelectionMode;
            set
            {
                if (value == SelectableAdapter.Mode.Idle) ClearSelection();
                SelectionMode = value;
            }
        }

        public RecyclerView RecyclerView => recyclerView;

        public IFlexibleLayoutManager FlexibleLayoutManager => recyclerView?.GetLayoutManager() as IFlexibleLayoutManager;

        /* The shown list */

        public override int ItemCount => items.Count + (progressShown ? 1 : 0);

        /// <summary>The rows shown, without the endless progress row.</summary>
        public int MainItemCount => items.Count;

        public IList CurrentItems => items.AsReadOnly();

        public IFlexible GetItem(int position)
        {
            if (position >= 0 && position < items.Count) return items[position];
            if (progressShown && position == items.Count) return progressItem;
            return null;
        }

        public int GetGlobalPositionOf(IFlexible item) => item == null ? -1 : items.IndexOf(item);

        public bool Contains(IFlexible item) => GetGlobalPositionOf(item) >= 0;

        public bool IsEmpty => MainItemCount == 0;

        public override long GetItemId(int position) => GetItem(position)?.GetHashCode() ?? -1;

        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);
            if (item == null) return 0;
            viewTypes[item.ItemViewType] = item;
            return item.ItemViewType;
        }

        /* Changes */

        public virtual void UpdateDataSet(IList newItems) => UpdateDataSet(newItems, false);

        public virtual void UpdateDataSet(IList newItems, bool animate)
        {
            original.Clear();
            if (newItems != null) original.AddRange(newItems.Cast<IFlexible>());
            ForgetSelection();
            Rebuild();
            NotifyDataSetChanged();
            OnUpdated();
        }

        public virtual void Clear()
        {
            original.Clear();
            ForgetSelection();
            Rebuild();
            NotifyDataSetChanged();
            OnUpdated();
        }

        public virtual bool AddItem(IFlexible item) => AddItem(items.Count, item);

        /// <summary>Inserts the item at the shown position; the unfiltered list takes it at the same place.</summary>
        public virtual bool AddItem(int position, IFlexible item)
        {
            if (item == null) return false;
            return AddItems(position, new List<IFlexible> { item });
        }

        public virtual bool AddItems(int position, IList newItems)
        {
            if (newItems == null || newItems.Count == 0) return false;
            var toAdd = newItems.Cast<IFlexible>().ToList();
            position = Math.Max(0, Math.Min(position, items.Count));
            // The unfiltered list gets them before the item that is shown at that position.
            var anchor = position < items.Count ? original.IndexOf(items[position]) : -1;
            original.InsertRange(anchor >= 0 ? anchor : original.Count, toAdd);
            items.InsertRange(position, toAdd);
            NotifyItemRangeInserted(position, toAdd.Count);
            OnUpdated();
            return true;
        }

        public virtual void RemoveItem(int position)
        {
            if (position < 0 || position >= items.Count) return;
            var item = items[position];
            items.RemoveAt(position);
            original.Remove(item);
            NotifyItemRemoved(position);
            OnUpdated();
        }

        public virtual void UpdateItem(IFlexible item, Object payload) => UpdateItem(GetGlobalPositionOf(item), item, payload);

        /// <summary>Puts the item at the position in place of the one there and rebinds that row.</summary>
        public virtual void UpdateItem(int position, IFlexible item, Object payload)
        {
            if (position < 0 || position >= items.Count || item == null) return;
            var old = items[position];
            items[position] = item;
            var i = original.IndexOf(old);
            if (i >= 0) original[i] = item;
            NotifyItemChanged(position, payload);
        }

        /* Filter */

        public virtual void SetFilter(Object newFilter) => filter = newFilter;

        public Object GetFilter() => filter;

        public bool HasFilter => !string.IsNullOrEmpty(filter?.ToString());

        public bool HasNewFilter(Object newFilter) => (lastFilter?.ToString() ?? string.Empty) != (newFilter?.ToString() ?? string.Empty);

        public bool IsFiltering { get; private set; }

        public virtual void FilterItems() => FilterItems(0);

        /// <summary>Shows the items that match the filter set; an empty filter shows them all again.</summary>
        public virtual void FilterItems(long delay)
        {
            IsFiltering = true;
            try
            {
                lastFilter = filter;
                Rebuild();
                NotifyDataSetChanged();
                OnUpdated();
            }
            finally
            {
                IsFiltering = false;
            }
        }

        void Rebuild()
        {
            items.Clear();
            var filtered = HasFilter
                ? original.Where(x => x is IFilterable f && f.Filter(filter))
                : original;
            IHeader current = null;
            foreach (var item in filtered)
            {
                if (item.Hidden) continue;
                var header = (item as ISectionable)?.Header;
                // A section's header goes before its first item, unless the list holds it itself.
                if (header != null && !ReferenceEquals(header, current) && !items.Contains(header) && !original.Contains(header))
                    items.Add(header);
                current = header;
                items.Add(item);
            }
        }

        void OnUpdated() => MUpdateListener?.OnUpdateEmptyView(MainItemCount);

        /* Selection */

        public override void ToggleSelection(int position)
        {
            if (GetItem(position)?.Selectable == false) return;
            base.ToggleSelection(position);
        }

        /* Endless scroll */

        /// <summary>
        /// When the last row is bound the listener is asked for more, and the progress item stands at
        /// the end while it loads.
        /// </summary>
        public virtual FlexibleAdapter SetEndlessScrollListener(IEndlessScrollListener listener, IFlexible progress)
        {
            if (progressShown)
            {
                progressShown = false;
                NotifyItemRemoved(items.Count);
            }
            endlessListener = listener;
            progressItem = progress;
            endlessEnabled = listener != null;
            loading = false;
            endlessPage = 0;
            return this;
        }

        public bool IsEndlessScrollEnabled => endlessEnabled;

        /// <summary>
        /// The rows loaded go after the last one. No rows means there is no more: the listener is told,
        /// loading stops and the progress item stays as the last row.
        /// </summary>
        public virtual void OnLoadMoreComplete(IList newItems)
        {
            loading = false;
            var count = newItems?.Count ?? 0;
            if (count == 0)
            {
                endlessEnabled = false;
                endlessListener?.NoMoreLoad(0);
                return;
            }
            if (progressShown)
            {
                progressShown = false;
                NotifyItemRemoved(items.Count);
            }
            endlessPage++;
            AddItems(items.Count, newItems);
        }

        /// <summary>
        /// Binding the last row asks the listener for more. The progress row is counted from then on
        /// and shows with the next change, since a row can't be added while the list binds.
        /// </summary>
        void CheckEndless(int position)
        {
            if (!endlessEnabled || loading || endlessListener == null || position < items.Count - 1) return;
            loading = true;
            if (progressItem != null) progressShown = true;
            endlessListener.OnLoadMore(items.Count - 1, endlessPage);
        }

        /* Options the app sets */

        public FlexibleAdapter SetAnimationOnForwardScrolling(bool enabled)
        {
            AnimationOnForwardScrolling = enabled;
            return this;
        }

        public bool AnimationOnForwardScrolling { get; private set; }

        public FlexibleAdapter SetFastScroller(global::DavideSteduto.FlexibleAdapter.FastScroller.FastScroller scroller)
        {
            scroller?.SetAdapter(this);
            return this;
        }

        /// <summary>The fast scroller's bubble text for the row: the item's own bubble text.</summary>
        public virtual string OnCreateBubbleText(int position) => GetItem(position)?.GetBubbleText(position) ?? string.Empty;

        public void SmoothScrollToPosition(int position) => recyclerView?.SmoothScrollToPosition(position);

        /* RecyclerView */

        public override void OnAttachedToRecyclerView(RecyclerView view)
        {
            base.OnAttachedToRecyclerView(view);
            recyclerView = view;
        }

        public override void OnDetachedFromRecyclerView(RecyclerView view)
        {
            base.OnDetachedFromRecyclerView(view);
            if (recyclerView == view) recyclerView = null;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (!viewTypes.TryGetValue(viewType, out var item))
            {
                item = items.FirstOrDefault(x => x.ItemViewType == viewType) ?? (progressShown ? progressItem : null);
                if (item == null) throw new InvalidOperationException($"No item has view type {viewType}.");
            }
            var view = LayoutInflater.From(parent.Context).Inflate(item.LayoutRes, parent, false);
            return (RecyclerView.ViewHolder)item.CreateViewHolder(view, this);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            OnBindViewHolder(holder, position, new List<Object>());
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position, IList<Object> payloads)
        {
            var item = GetItem(position);
            if (item == null) return;
            holder.ItemView.Activated = IsSelected(position);
            bound[holder] = (item, position);
            item.BindViewHolder(this, holder, position, payloads ?? new List<Object>());
            CheckEndless(position);
        }

        public override void OnViewRecycled(RecyclerView.ViewHolder holder)
        {
            base.OnViewRecycled(holder);
            // The item the holder was bound to lets go of it, wherever that item is now.
            if (bound.Remove(holder, out var was))
                was.Item.UnbindViewHolder(this, holder, was.Position);
        }
    }
}
