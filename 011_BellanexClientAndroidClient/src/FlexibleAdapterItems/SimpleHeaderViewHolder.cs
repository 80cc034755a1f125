/*
 * Holds the text view with id content that SimpleHeaderItem fills. Both constructors look it up
 * the same way; one also passes the sticky-header flag to the base holder.
 */
using Android.Support.V7.Widget;
using Android.Views;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.ViewHolders;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    public class SimpleHeaderViewHolder : FlexibleViewHolder
    {
        public SimpleHeaderViewHolder(View view, FlexibleAdapter adapter) : base(view, adapter) {
            Content = view.FindViewById<AppCompatTextView>(Resource.Id.content);
        }

        public SimpleHeaderViewHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter, stickyHeader) {
            Content = view.FindViewById<AppCompatTextView>(Resource.Id.content);
        }

        public AppCompatTextView Content { get; }
    }
}
