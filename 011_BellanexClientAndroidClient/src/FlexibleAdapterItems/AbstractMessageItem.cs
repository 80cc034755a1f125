/*
 * Base adapter item for one chat message row. The constructor copies ids, time and status out of a
 * stored SQLite message, and BindViewHolder fills the sender's avatar and nickname on an
 * AbstractMessageHolder. The holder's avatar and message long-click events are raised again as
 * this item's own events, with MessageLongClickEventArgs naming the item, so a listener learns
 * which message was pressed. Subclasses call the base bind first and then fill their own views.
 */
using System;
using Android.Support.V7.Widget;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    public abstract class AbstractMessageItem : AbstractFlexibleItem
    {
        public long ClientId { get; }

        public long ServerId { get; }

        public long SenderId { get; }

        public long SessionId { get; }

        public UidType SessionType { get; }

        public DateTime Time { get; }

        /// <summary>
        /// Status is the only settable property, and Equals compares it, so an item whose status
        /// changes no longer equals its earlier copy.
        /// </summary>
        public MessageStatus Status { get; set; }

        public bool ShowSender { get; }

        /* Constructor Start */

        protected AbstractMessageItem(SQLiteChatMessage message, bool showSender)
        {
            ClientId = message.ClientTrackID;
            ServerId = message.InstanceReceiveTime;
            SenderId = message.SenderID;
            SessionId = message.SessionID;
            SessionType = (UidType)message.SessionType;
            // TimeStamp is read as a Windows file time (100-nanosecond ticks since 1601 UTC) and
            // then shifted to the device's local time.
            Time = DateTime.FromFileTimeUtc(message.TimeStamp).ToLocalTime();
            Status = (MessageStatus)message.Status;
            ShowSender = showSender;
        }

        /* Constructor End */

        public override bool Equals(Object obj)
        {
            // Two items are equal only when client id, server id, status, time and the sender flag
            // all match; GetHashCode uses ClientId alone, which stays consistent because equal
            // items always share ClientId.
            return obj is AbstractMessageItem item
                && ClientId == item.ClientId
                && ServerId == item.ServerId
                && Status == item.Status
                && Time == item.Time
                && ShowSender == item.ShowSender;
        }

        public override int GetHashCode()
        {
            return ClientId.GetHashCode();
        }

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, System.Collections.Generic.IList<Object> payloads)
        {
            if (!(viewHolder is AbstractMessageHolder holder))
            {
                return;
            }

            // A recycled holder still carries the handlers of the item it showed before; clearing
            // them first keeps a long press from reporting the wrong message and keeps repeated
            // binds from stacking duplicate handlers.
            holder.UnsubscribeAllLongClickHandlers();
            holder.AvatarLongClick += this.OnAvatarLongClick;
            holder.MessageLongClick += this.OnMessageLongClick;

            // Member info
            if (ShowSender)
            {
                // In a group chat the sender's profile is looked up with the session id as
                // context; in any other session it is looked up as a plain user.
                if (SessionType == UidType.GroupChat)
                {
                    // In group chat/conversation
                    UIHelpers.SetProfileInfo(SenderId, SessionId, holder.Icon, holder.Nickname);
                }
                else
                {
                    UIHelpers.SetProfileInfo(SenderId, UidType.User, holder.Icon, holder.Nickname);
                }

                holder.Nickname.Visibility = Android.Views.ViewStates.Visible;

                // Returning here skips the no-sender branch below.
                return;
            }

            // Without a sender label the avatar is still filled, but no nickname view is passed
            // and the nickname is collapsed so it takes no space.
            UIHelpers.SetProfileInfo(SenderId, UidType.User, holder.Icon, (AppCompatTextView)null);
            holder.Nickname.Visibility = Android.Views.ViewStates.Gone;
        }

        private void OnAvatarLongClick(object sender, System.EventArgs e)
        {
            this.AvatarLongClick?.Invoke(sender, new MessageLongClickEventArgs(this));
        }

        private void OnMessageLongClick(object sender, System.EventArgs e)
        {
            this.MessageLongClick?.Invoke(sender, new MessageLongClickEventArgs(this));
        }

        public event EventHandler<MessageLongClickEventArgs> AvatarLongClick;
        public event EventHandler<MessageLongClickEventArgs> MessageLongClick;
    }

    /// <summary>
    /// Event data carrying the long-pressed item, so a handler can reach its ids, session and
    /// status.
    /// </summary>
    public class MessageLongClickEventArgs : EventArgs
    {
        public AbstractMessageItem Message { get; }

        public MessageLongClickEventArgs(AbstractMessageItem message)
        {
            this.Message = message;
        }
    }
}
