using System.Collections.Generic;
using Android.Views;
using Bellanex.Client.AndroidClient.Utilities;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// Fixed action row of an options list (item_extra): an icon, tinted by a colour resource or
    /// set on a drawable resource as its background, and a caption. CallbackCode tells the rows
    /// apart in OnItemClick; a row built without one carries 0.
    /// </summary>
    internal class ExtraItem : AbstractFlexibleItem
    {
        public int IconResource { get; }

        public int TintResource { get; }

        public string Title { get; }

        public int CallbackCode { get; }

        public override int LayoutRes => Resource.Layout.item_extra;

        public ExtraItem(int drawableResource, int colorResource, string title, int callbackCode = 0)
        {
            IconResource = drawableResource;
            TintResource = colorResource;
            Title = title;
            CallbackCode = callbackCode;
        }

        public override void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object viewHolder, int position, IList<Java.Lang.Object> payloads)
        {
            if (!(viewHolder is ExtraItemViewHolder holder)) return;

            // A drawable given in the colour's place is the icon's background.
            var icon = holder.R.ExtraItemIcon;
            if (icon.Context.Resources.GetResourceTypeName(TintResource) == "drawable")
            {
                icon.SetImageResource(IconResource);
                icon.SetBackgroundResource(TintResource);
            }
            else
            {
                icon.SetImageDrawable(UIHelpers.TintVectorDrawable(icon.Context, IconResource, TintResource));
            }
            holder.R.ExtraItemTitle.Text = Title;
        }

        public override Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter)
        {
            return new ExtraItemViewHolder(view, adapter);
        }

        /// <summary>
        /// Identity is the callback code and the caption, so rows of one list stay apart.
        /// </summary>
        public override bool Equals(Java.Lang.Object obj)
        {
            return obj is ExtraItem item && CallbackCode == item.CallbackCode && Title == item.Title;
        }

        public override int GetHashCode() => CallbackCode;

        public override string ToString()
        {
            return "-";
        }
    }
}
