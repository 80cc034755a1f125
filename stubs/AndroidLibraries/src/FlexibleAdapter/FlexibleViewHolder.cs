// Stand-in for DavideSteduto.FlexibleAdapter.ViewHolders (the FlexibleAdapter library's binding): the
// holder of one row. Clicks and long clicks on the row (or on the views that a holder hands itself
// to as listener) go to the adapter's item click listeners with the row's position.
using Android.Support.V7.Widget;
using Android.Views;

namespace DavideSteduto.FlexibleAdapter.ViewHolders
{
    public class FlexibleViewHolder : RecyclerView.ViewHolder, View.IOnClickListener, View.IOnLongClickListener
    {
        protected readonly FlexibleAdapter MAdapter;

        public FlexibleViewHolder(View view, FlexibleAdapter adapter) : this(view, adapter, false)
        {
        }

        public FlexibleViewHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view)
        {
            MAdapter = adapter;
            view.SetOnClickListener(this);
            view.SetOnLongClickListener(this);
        }

        public View ContentView => ItemView;

        public int FlexibleAdapterPosition => AdapterPosition;

        public virtual void OnClick(View view)
        {
            var position = FlexibleAdapterPosition;
            if (position < 0 || MAdapter?.MItemClickListener == null) return;
            MAdapter.MItemClickListener.OnItemClick(view, position);
        }

        public virtual bool OnLongClick(View view)
        {
            var position = FlexibleAdapterPosition;
            if (position < 0 || MAdapter?.MItemLongClickListener == null) return false;
            MAdapter.MItemLongClickListener.OnItemLongClick(position);
            return true;
        }
    }
}
