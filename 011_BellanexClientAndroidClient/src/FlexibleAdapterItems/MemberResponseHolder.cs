/*
 * View holder for one member's response row. It takes its four views from the generated
 * item_response binding and makes itself the click listener of each. The plain and the
 * sticky-header constructor do the same setup.
 */
namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    using Android.App;
    using Android.Support.V7.Widget;
    using Android.Views;

    using Binding;
    using DavideSteduto.FlexibleAdapter;
    using DavideSteduto.FlexibleAdapter.ViewHolders;

    internal class MemberResponseHolder : FlexibleViewHolder
    {
        public AppCompatImageView ProfileIcon { get; }

        public AppCompatTextView DisplayName { get; }

        public AppCompatTextView Status { get; }

        public AppCompatTextView Timestamp { get; }

        public MemberResponseHolder(View view, FlexibleAdapter adapter)
            : base(view, adapter)
        {
            item_response itm = new item_response(view);
            ProfileIcon = itm.ProfileIcon;
            DisplayName = itm.DisplayName;
            // Status is the binding's ReadStatus view.
            Status = itm.ReadStatus;
            Timestamp = itm.Timestamp;

            // The holder is the listener for all four views, so a tap on any of them goes through
            // the FlexibleViewHolder click handling.
            ProfileIcon.SetOnClickListener(this);
            DisplayName.SetOnClickListener(this);
            Status.SetOnClickListener(this);
            Timestamp.SetOnClickListener(this);
        }

        public MemberResponseHolder(View view, FlexibleAdapter adapter, bool stickyHeader)
            : base(view, adapter, stickyHeader)
        {
            item_response itm = new item_response(view);
            ProfileIcon = itm.ProfileIcon;
            DisplayName = itm.DisplayName;
            Status = itm.ReadStatus;
            Timestamp = itm.Timestamp;

            ProfileIcon.SetOnClickListener(this);
            DisplayName.SetOnClickListener(this);
            Status.SetOnClickListener(this);
            Timestamp.SetOnClickListener(this);
        }
    }
}
