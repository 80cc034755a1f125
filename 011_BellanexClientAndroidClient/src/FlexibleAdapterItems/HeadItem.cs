/*
 * Builds a profile header row that shows one user's icon and name for a given group. HeadItem
 * keeps the user and group ids and hands them to UIHelpers.SetProfileInfo when bound. HeadHolder
 * wraps the item_head layout and strips the row's click handlers so the header does not respond to
 * taps. The item never compares equal to anything, so the adapter always treats it as a new row.
 */
using Android.Views;

using System.Collections.Generic;
using Android.Content;
using Binding;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.ChatClient.Models;
using Bellanex.ChatClient.VM;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using DavideSteduto.FlexibleAdapter.ViewHolders;
using Java.Lang;
using Bellanex.Client.AndroidClient.Activities;
using Android.App;
using static DavideSteduto.FlexibleAdapter.FlexibleAdapter;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    internal class HeadHolder : FlexibleViewHolder
    {
        public item_head R { get; }

        /// <summary>
        /// Both constructors clear the click and long-click listeners after the base constructor
        /// runs, so the header row delivers no taps to the adapter.
        /// </summary>
        public HeadHolder(View view, FlexibleAdapter adapter) : base(view, adapter)
        {
            R = new item_head(view);
            view.SetOnClickListener(null);
            view.SetOnLongClickListener(null);
        }
        public HeadHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter, stickyHeader)
        {
            R = new item_head(view);
            view.SetOnClickListener(null);
            view.SetOnLongClickListener(null);
        }
    }

    internal class HeadItem : AbstractFlexibleItem
    {
        public long User { get; }

        public long Group { get; }

        public HeadItem(long userId, long groupId)
        {
            User = userId;
            Group = groupId;
        }

        public override void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object holder, int position, IList<Java.Lang.Object> payloads)
        {
            if (!(holder is HeadHolder headHolder)) return;
            // The name and icon are looked up from the ids on every bind, not cached in the item.
            UIHelpers.SetProfileInfo(User, Group, headHolder.R.ProfileIcon, headHolder.R.ProfileName);
        }

        public override Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter)
        {
            return new HeadHolder(view, adapter);
        }

        public override bool Equals(Java.Lang.Object o)
        {
            // Returns false even when compared with itself, so no two header items are ever
            // matched as the same row.
            return false;
        }

        public override int LayoutRes => Resource.Layout.item_head;
    }
}
