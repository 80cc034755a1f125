/*
 * Renders received messages in the tinted_received layout. TintedMessageReceived reuses
 * PlainMessage's content and binding, then sets the body as formatted text with clickable links in
 * a TintedMessageHolder. These rows cannot be dragged or swiped. The holder finds the
 * emoji-capable message view, routes clicks on it and on the row to itself, and handles long
 * presses on the message.
 */
using System.Collections.Generic;
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using Java.Lang;
using Newtonsoft.Json;
using VannikTech.Emojis;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems {
    public sealed class TintedMessageReceived : PlainMessage {
        public TintedMessageReceived(SQLiteChatMessage message, bool showSender) : base(message, showSender) {
            this.Draggable = false;
            this.Swipeable = false;
        }

        /// <summary>
        /// Takes replacement text for the message and passes it to PlainMessage along with the
        /// message itself.
        /// </summary>
        public TintedMessageReceived(SQLiteChatMessage message, ICharSequence textOverride, bool showSender)
            : base(message, textOverride, showSender) {
            this.Draggable = false;
            this.Swipeable = false;
        }

        public override int LayoutRes => Resource.Layout.tinted_received;

        public override void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object viewHolder,
            int position, IList<Java.Lang.Object> payloads) {
            // The base binding runs first, so the assignments below are the last ones applied to
            // this holder's message text.
            base.BindViewHolder(adapter, viewHolder, position, payloads);
            if (viewHolder is TintedMessageHolder holder) {
                holder.Message.TextFormatted = (Body);
                // LinkMovementMethod makes link spans in Body respond to taps; it is set again
                // here even though the holder constructor already sets it.
                holder.Message.MovementMethod = LinkMovementMethod.Instance;
            }
        }

        public override Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter) {
            return new TintedMessageHolder(view, adapter);
        }
    }

    public class TintedMessageHolder : AbstractMessageHolder {
        public TintedMessageHolder(View view, FlexibleAdapter adapter) : base(view, adapter) {
            view.SetOnClickListener(this);
            Message = view.FindViewById<EmojiTextView>(Resource.Id.message_body);
            Message.MovementMethod = LinkMovementMethod.Instance;
            Message.SetOnClickListener(this);
            Message.SetOnLongClickListener(this);
        }

        public TintedMessageHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter, stickyHeader) {
            view.SetOnClickListener(this);
            Message = view.FindViewById<EmojiTextView>(Resource.Id.message_body);
            Message.MovementMethod = LinkMovementMethod.Instance;
            Message.SetOnClickListener(this);
            Message.SetOnLongClickListener(this);
        }

        public EmojiTextView Message { get; }

        /// <summary>
        /// Consumes long presses on the message text so they raise the holder's long-click event;
        /// other views go to the base handling.
        /// </summary>
        public override bool OnLongClick(View view) {
            if (view == Message) {
                InvokeLongClickEvent(view);
                return true;
            }

            return base.OnLongClick(view);
        }
    }
}
