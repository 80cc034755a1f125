/*
 * Settings row with an icon, title, description and switch, all given as resource ids plus a
 * checked state. Binding tints the icon, hides the title or description when its id is 0, and
 * copies Status into the switch. Status is the only property that can change after construction.
 */
using System.Collections.Generic;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Bellanex.Client.AndroidClient.Utilities;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    internal class PreferenceSwitch : AbstractFlexibleItem
    {
        public override int LayoutRes => Resource.Layout.item_preference_switch;

        public int IconResource { get; }
        public int TintColorResource { get; }
        public int TitleResource { get; }
        public int DescriptionResource { get; }
        /// <summary>
        /// Checked state shown by the switch. It is settable, unlike the resource ids.
        /// </summary>
        public bool Status { get; set; }

        public PreferenceSwitch(int icon, int color, int title, int description, bool isChecked = false)
        {
            IconResource = icon;
            TintColorResource = color;
            TitleResource = title;
            DescriptionResource = description;
            Status = isChecked;
        }
        
        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            // Nothing is drawn when the holder is of another type or its R member is null.
            if (!(viewHolder is PreferenceSwitchViewHolder holder) || holder.R is null)
            {
                return;
            }

            holder.R.SwitchIcon.SetImageDrawable(UIHelpers.TintVectorDrawable(holder.R.SwitchIcon.Context, IconResource, TintColorResource));

            // A resource id of 0 means no text, so the view is removed with Gone instead of shown
            // empty. The description follows the same rule.
            if (TitleResource == 0)
            {
                holder.R.SwitchTitle.Visibility = ViewStates.Gone;
            }
            else
            {
                holder.R.SwitchTitle.Visibility = ViewStates.Visible;
                holder.R.SwitchTitle.SetText(TitleResource);
            }

            if (DescriptionResource == 0)
            {
                holder.R.SwitchDescription.Visibility = ViewStates.Gone;
            }
            else
            {
                holder.R.SwitchDescription.Visibility = ViewStates.Visible;
                holder.R.SwitchDescription.SetText(DescriptionResource);
            }
            // The switch mirrors Status on each bind. Nothing here writes a toggle back into
            // Status.
            holder.R.SwitchWidget.Checked = Status;
        }

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter) => new PreferenceSwitchViewHolder(view, adapter);

        /// <summary>
        /// Equality compares the icon, title, description and Status but not the tint colour, so
        /// two rows that differ only in colour count as equal.
        /// </summary>
        public override bool Equals(Object obj) => obj is PreferenceSwitch other && (IconResource == other.IconResource && TitleResource == other.TitleResource && DescriptionResource == other.DescriptionResource && Status == other.Status);
    }
}
