/*
 * Generic list row built from an icon resource, a colour resource and a name, with a checkbox
 * shown only when the item is selectable. Binding tints the icon with the colour and fills in the
 * name and checkbox. Equality and the hash both derive from the icon id and the name.
 */
using System.Collections.Generic;
using Android.Widget;
using Bellanex.Client.AndroidClient.Utilities;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    public sealed class SelectableItem : AbstractFlexibleItem
    {
        public override int LayoutRes => Resource.Layout.item_generic;

        public int         IconResource  { get; }
        public int         ColorResource { get; }
        public string      Name          { get; }
        public bool        IsSelected    { get; }

        public SelectableItem(int icon, int color, string name, bool selectable)
        {
            IconResource  = icon;
            ColorResource = color;
            Name          = name;
            Selectable    = selectable;
        }

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            if (!(viewHolder is GenericItemHolder holder))
            {
                return;
            }

            // The icon is tinted at bind time through the shared helper, using the view's own
            // context.
            holder.Icon.SetImageDrawable(UIHelpers.TintVectorDrawable(holder.Icon.Context, IconResource, ColorResource));
            holder.Name.Text = Name;
            holder.Checkbox.Visibility = Selectable ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            holder.Checkbox.Checked = IsSelected;
        }

        public override Object CreateViewHolder(global::Android.Views.View view, FlexibleAdapter adapter) => new GenericItemHolder(view, adapter);

        /// <summary>
        /// The colour is left out of equality, so rows with the same icon and name are equal
        /// whatever their tint.
        /// </summary>
        public override bool Equals(Object obj) => obj is SelectableItem item && (IconResource == item.IconResource && Name == item.Name);

        /// <summary>
        /// Hashes the icon id and name concatenated, for example 12 and "Mute" give "12Mute". Items
        /// that are equal under Equals always produce the same string.
        /// </summary>
        public override int GetHashCode() => $"{IconResource}{Name}".GetHashCode(System.StringComparison.Ordinal);

        /// <summary>
        /// Returns a fixed "-" instead of the name.
        /// </summary>
        public override string ToString() => "-";
    }
}
