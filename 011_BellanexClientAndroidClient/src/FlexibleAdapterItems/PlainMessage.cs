/*
 * Text chat bubbles. PlainMessage holds the body as a Java character sequence, taken either from
 * the raw content or from an override the caller supplies. Its sent and received subclasses pick
 * the layout and put the body into a PlainMessageHolder on bind. The holder finds the emoji text
 * view, makes links in it clickable, and routes clicks and long presses on the row and the text to
 * its own handlers. The sent variant also shows the send status using the same three-way switch as
 * the sent image item.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using DavideSteduto.FlexibleAdapter;
using VannikTech.Emojis;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    public abstract class PlainMessage : AbstractMessageItem
    {
        /// <summary>
        /// Set once in a constructor. Because it is an ICharSequence it can carry styled text,
        /// which is shown through TextFormatted.
        /// </summary>
        public ICharSequence Body { get; }

        protected PlainMessage(SQLiteChatMessage message, bool showSender) : base(message, showSender)
        {
            // Wraps the stored content in a Java string, so this body carries no styling of its
            // own.
            Body = new String(message.Content);
        }

        protected PlainMessage(SQLiteChatMessage message, ICharSequence textOverride, bool showSender) : base(message, showSender)
        {
            // Used as given in place of the message content, which lets a caller display text
            // different from what is stored.
            Body = textOverride;
        }
    }

    public class PlainMessageHolder : AbstractMessageHolder
    {
        public EmojiTextView Message { get; }

        public PlainMessageHolder(View view, FlexibleAdapter adapter) : base(view, adapter)
        {
            // The root and the text view both report clicks to this holder, so a tap on the text
            // is handled like a tap on the row.
            view.SetOnClickListener(this);

            Message = view.FindViewById<EmojiTextView>(Resource.Id.messageBubble);
            // LinkMovementMethod lets link spans inside the text respond to taps.
            Message.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
            Message.SetOnClickListener(this);
            Message.SetOnLongClickListener(this);
        }

        /// <summary>
        /// Same wiring as the constructor above, with the sticky-header flag passed to the base
        /// holder.
        /// </summary>
        public PlainMessageHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter, stickyHeader)
        {
            view.SetOnClickListener(this);

            Message = view.FindViewById<EmojiTextView>(Resource.Id.messageBubble);
            Message.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
            Message.SetOnClickListener(this);
            Message.SetOnLongClickListener(this);
        }

        public override bool OnLongClick(View view)
        {
            // A long press on the text raises the holder's long-click event and returns true to
            // consume it. Presses on any other view fall back to the base handling.
            if (view == Message)
            {
                InvokeLongClickEvent(view);
                return  true;
            }

            return base.OnLongClick(view);
        }
    }

    public sealed class PlainMessageReceived : PlainMessage
    {
        public PlainMessageReceived(SQLiteChatMessage message, bool showSender) : base(message, showSender) { Draggable = false; Swipeable = false; }

        /// <summary>
        /// Both constructors disable dragging and swiping for received text.
        /// </summary>
        public PlainMessageReceived(SQLiteChatMessage message, ICharSequence textOverride, bool showSender) : base(message, textOverride, showSender) { Draggable = false;Swipeable = false; }

        public override int LayoutRes => Resource.Layout.item_message_plain_received;

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            base.BindViewHolder(adapter, viewHolder, position, payloads);
            
            if (!(viewHolder is PlainMessageHolder holder))
            {
                return;
            }

            // TextFormatted keeps any spans the body carries. The movement method is applied again
            // right after setting the text.
            holder.Message.TextFormatted = Body;
            holder.Message.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
        }

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter) => new PlainMessageHolder(view, adapter);
    }

    public sealed class PlainMessageSent : PlainMessage
    {
        public PlainMessageSent(SQLiteChatMessage message) : base(message, false) { Draggable = false; Swipeable = false; }

        public PlainMessageSent(SQLiteChatMessage message, ICharSequence textOverride) : base(message, textOverride, false) { Draggable = false; Swipeable = false; }

        public override int LayoutRes => Resource.Layout.item_message_plain_sent;

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            base.BindViewHolder(adapter, viewHolder, position, payloads);

            if (!(viewHolder is PlainMessageHolder holder))
            {
                return;
            }

            holder.Message.TextFormatted = Body;
            holder.Message.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;

            // Sending shows the status view and Failed shows the resend button. Any other status
            // hides both, using Invisible for the status view and Gone for the button.
            switch (Status)
            {
                case MessageStatus.Sending:
                    holder.Status.Visibility = ViewStates.Visible;
                    holder.ResendButton.Visibility = ViewStates.Gone;
                    break;
                case MessageStatus.Failed:
                    holder.Status.Visibility = ViewStates.Invisible;
                    holder.ResendButton.Visibility = ViewStates.Visible;
                    break;
                default:
                    holder.Status.Visibility = ViewStates.Invisible;
                    holder.ResendButton.Visibility = ViewStates.Gone;
                    break;
            }
        }
        
        public override Object CreateViewHolder(View view, FlexibleAdapter adapter) => new PlainMessageHolder(view, adapter);
    }
}
