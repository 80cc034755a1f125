/*
 * Builds the list row for an announcement the user sent. The row is built on AnnouncementMessage
 * with false as its second argument and takes its view from item_announcement_sent. Binding lets
 * the base fill the row first. It then sets the sending indicator and the resend button from
 * Status, on the AnnouncementMessageHolder that CreateViewHolder returns.
 */
using System.Collections.Generic;
using Android.Views;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using DavideSteduto.FlexibleAdapter;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// Announcement row sent by the user; like the other sent rows it shows the sending and failed
    /// states, and it cannot be dragged or swiped.
    /// </summary>
    public sealed class AnnouncementSent : AnnouncementMessage
    {
        public AnnouncementSent(SQLiteChatMessage message)
            : base(message, false)
        {
            Draggable = false;
            Swipeable = false;
        }

        public override int LayoutRes => Resource.Layout.item_announcement_sent;

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            // The base binds the shared content first, so the visibility settings below are
            // applied after whatever it set.
            base.BindViewHolder(adapter, viewHolder, position, payloads);

            // A holder of another type, or a layout without a status view, is left as the base
            // bound it.
            if (!(viewHolder is AnnouncementMessageHolder holder) || holder.Status == null)
            {
                return;
            }

            // Same status rules as the sent text message.
            switch (Status)
            {
                case MessageStatus.Sending:
                    holder.Status.Visibility = ViewStates.Visible;
                    holder.ResendButton.Visibility = ViewStates.Gone;
                    break;
                case MessageStatus.Failed:
                    // Invisible, unlike Gone, keeps the status view's space in the layout while
                    // the resend button shows.
                    holder.Status.Visibility = ViewStates.Invisible;
                    holder.ResendButton.Visibility = ViewStates.Visible;
                    break;
                // Any other status hides both the indicator and the resend button.
                default:
                    holder.Status.Visibility = ViewStates.Invisible;
                    holder.ResendButton.Visibility = ViewStates.Gone;
                    break;
            }
        }

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter)
        {
            return new AnnouncementMessageHolder(view, adapter);
        }
    }
}
