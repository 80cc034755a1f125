/*
 * List item for a system notice in a chat. The constructor reads the prompt out of the message's
 * JSON content, and binding writes it as plain text into a PlainMessageHolder. Equality compares
 * the prompt together with both ids.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using Java.Lang;
using Newtonsoft.Json;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    public sealed class PlainSystemMessage : AbstractFlexibleItem
    {
        public override int LayoutRes => Resource.Layout.item_message_plain_system;

        public long ClientId { get; }

        public long ServerId { get; }

        public string Body { get; }

        public PlainSystemMessage(SQLiteChatMessage message)
        {
            ClientId = message.ClientTrackID;
            ServerId = message.InstanceReceiveTime;
            // Malformed JSON, a null result or a missing prompt all leave Body empty instead of
            // failing item creation.
            try
            {
                Body = JsonConvert.DeserializeObject<SystemNotificationMessage>(message.Content)?.Prompt ?? string.Empty;
            }
            catch
            {
                Body = string.Empty;
            }

            Draggable = false;
            Swipeable = false;
        }

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            // Any other holder type is left untouched.
            if (viewHolder is PlainMessageHolder holder)
            {
                holder.Message.Text = Body;
            }
        }

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter) => new PlainMessageHolder(view, adapter);

        public override bool Equals(Object obj) => obj is PlainSystemMessage message && Body == message.Body && ClientId == message.ClientId && ServerId == message.ServerId;

        /// <summary>
        /// Hashing Body alone stays consistent with Equals, since equal items always share the same
        /// Body. The constructor never leaves Body null.
        /// </summary>
        public override int GetHashCode() => Body.GetHashCode(System.StringComparison.Ordinal);
    }
}
