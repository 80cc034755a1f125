/*
 * Defines a list row that shows a tinted icon and a line of text, along with the view holder that
 * owns the row's bound widgets. The adapter calls CreateViewHolder to wrap an inflated
 * item_contact view. It then calls BindViewHolder to push IconResource, TintResource and Text into
 * that holder. CallbackCode is the item's identity: the adapter matches items through Equals, and
 * Equals compares only this code.
 */
using Android.Views;

using System.Collections.Generic;
using Android.Widget;
using Bellanex.Client.AndroidClient.Utilities;
using Binding;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using DavideSteduto.FlexibleAdapter.ViewHolders;
using Java.Lang;
using static DavideSteduto.FlexibleAdapter.FlexibleAdapter;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// Stores immutable row data; the constructor sets every property once, so re-binding an item
    /// always shows the same icon and text.
    /// </summary>
    internal class ContactItem : AbstractFlexibleItem
    {
        public int IconResource { get; }

        public int TintResource { get; }

        public string Text { get; }

        public int CallbackCode { get; }

        public override int LayoutRes => Resource.Layout.item_contact;

        public ContactItem(int iconResource, int tintResource, string text, int callback)
        {
            IconResource = iconResource;
            TintResource = tintResource;
            Text = text;
            CallbackCode = callback;
        }

        public override void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object viewHolder, int position, IList<Java.Lang.Object> payloads)
        {
            // The pattern match fails for a holder of another type and for a null binding, so
            // binding quietly does nothing in both cases.
            if (!(viewHolder is ContactItemViewHolder holder && holder.R is item_contact)) return;

            // Tints the icon with the icon view's own context, so each bind builds a fresh tinted
            // drawable.
            holder.R.ExtraItemIcon.SetImageDrawable(UIHelpers.TintVectorDrawable(holder.R.ExtraItemIcon.Context, IconResource, TintResource));
            holder.R.ExtraItemTitle.Text = Text;
        }

        public override Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter)
        {
            return new ContactItemViewHolder(view, adapter);
        }

        public override bool Equals(Java.Lang.Object obj)
        {
            // Text and icon are ignored, so two items with the same CallbackCode count as the same
            // row even if they show different text.
            return obj is ContactItem item && CallbackCode == item.CallbackCode;
        }

        public override string ToString()
        {
            return "-";
        }
    }

    internal class ContactItemViewHolder : FlexibleViewHolder
    {
        /// <summary>
        /// Binding wrapper built from the row view in both constructors; BindViewHolder reaches
        /// every widget through it.
        /// </summary>
        public item_contact R;

        public ContactItemViewHolder(View view, FlexibleAdapter adapter) : base(view, adapter)
        {
            R = new item_contact(view);
        }

        public ContactItemViewHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter, stickyHeader)
        {
            R = new item_contact(view);
        }
    }
}
