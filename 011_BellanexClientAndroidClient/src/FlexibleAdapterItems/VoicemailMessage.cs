/*
 * Shows voice messages. VoicemailMessage reads the duration and file path from the message's JSON
 * content, binds the length as minutes and seconds, and switches status and resend visibility by
 * send state. VoicemailReceived and VoicemailSent only pick the layout, and the sent one also
 * drives upload progress. Binding stores the holder's progress bar in Indicator, so UpdateProgress
 * affects the row this item last bound to and does nothing before the first bind.
 */
using System;
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Views;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using ZhangHai.MaterialProgressBar;
using Java.Lang;
using Newtonsoft.Json;
using System.Collections.Generic;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems {
    /// <summary>
    /// Holds the voice bubble image, the length text and the send progress bar. Both constructors
    /// wire the same listeners, and long presses on the bubble raise the holder's long-click event.
    /// </summary>
    public class VoicemailHolder : AbstractMessageHolder {
        public VoicemailHolder(View view, FlexibleAdapter adapter) : base(view, adapter) {
            view.SetOnClickListener(this);
            MessageBubble = view.FindViewById<AppCompatImageView>(Resource.Id.message_body);
            AudioLength = view.FindViewById<AppCompatTextView>(Resource.Id.voicemail_length);
            UploadIndicator = view.FindViewById<MaterialProgressBar>(Resource.Id.send_progress);
            MessageBubble.SetOnClickListener(this);
            MessageBubble.SetOnLongClickListener(this);
        }

        public VoicemailHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter, stickyHeader) {
            view.SetOnClickListener(this);
            MessageBubble = view.FindViewById<AppCompatImageView>(Resource.Id.message_body);
            AudioLength = view.FindViewById<AppCompatTextView>(Resource.Id.voicemail_length);
            UploadIndicator = view.FindViewById<MaterialProgressBar>(Resource.Id.send_progress);
            MessageBubble.SetOnClickListener(this);
            MessageBubble.SetOnLongClickListener(this);
        }

        public AppCompatImageView MessageBubble { get; }

        public AppCompatTextView AudioLength { get; }
        public MaterialProgressBar UploadIndicator { get; }

        public override bool OnLongClick(View view) {
            if (view == MessageBubble) {
                InvokeLongClickEvent(view);
                return true;
            }
            return base.OnLongClick(view);
        }
    }

    public abstract class VoicemailMessage : AbstractMessageItem {
        public VoicemailMessage(SQLiteChatMessage message, bool showSender) : base(message, showSender) {
            // A null deserialization result, as with JSON null content, leaves Length at zero and
            // URL null.
            var obj = JsonConvert.DeserializeObject<MessageVoice>(message.Content);
            if (obj == null) {
                return;
            }
            Length = obj.Seconds;
            // The stored path is appended directly to the client's user file storage base, with no
            // separator added.
            URL = Main.Client.UserFileStorage + obj.Url;
        }

        protected MaterialProgressBar Indicator { get; private set; }

        public double Length { get; }

        public string URL { get; }

        public override void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object viewHolder,
            int position, IList<Java.Lang.Object> payloads) {
            base.BindViewHolder(adapter, viewHolder, position, payloads);
            if (!(viewHolder is VoicemailHolder holder)) {
                return;
            }
            Indicator = holder.UploadIndicator;
            // The mm:ss format keeps only minutes and seconds: 75.4 seconds shows as 01:15, and a
            // length of an hour or more drops the hours.
            holder.AudioLength.Text = TimeSpan.FromSeconds(Length).ToString(@"mm\:ss");

            // Layouts without a status view skip the state display.
            if (holder.Status == null) {
                return;
            }

            // Sent shows the status mark. Failed hides the mark while keeping its space, and shows
            // resend. Any other state hides both.
            switch (Status) {
                case MessageStatus.Sent:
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

        public override Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter) {
            return new VoicemailHolder(view, adapter);
        }
    }

    public class VoicemailReceived : VoicemailMessage {
        public VoicemailReceived(SQLiteChatMessage message, bool showSender) : base(message, showSender) {
        }

        public override int LayoutRes => Resource.Layout.voicemail_received;
    }

    public class VoicemailSent : VoicemailMessage {
        public VoicemailSent(SQLiteChatMessage message) : base(message, false) {
        }

        public override int LayoutRes => Resource.Layout.voicemail_sent;

        /// <summary>
        /// Posts the change to the activity's UI thread, so callers on other threads can report
        /// progress.
        /// </summary>
        public void UpdateProgress(int percentage, Android.Support.V4.App.FragmentActivity activity) {
            if (Indicator == null) {
                return;
            }

            activity.RunOnUiThread(() => {
                Indicator.Indeterminate = false;
                Indicator.Progress = percentage;
                // At 99 or more the bar switches back to indeterminate, so from 99 up it spins
                // instead of showing a nearly full bar.
                if (percentage >= 99) {
                    Indicator.Indeterminate = true;
                }
            });
        }
    }
}
