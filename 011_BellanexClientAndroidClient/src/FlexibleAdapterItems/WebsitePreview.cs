/*
 * Shows link preview messages. WebsitePreview reads the site address, title, favicon and digest
 * from the message's JSON content and binds them into a WebsitePreviewHolder. It falls back to
 * scheme and host when there is no digest, and to a tinted default icon when there is no favicon.
 * It then sets status and resend visibility from the send state. The received and sent subclasses
 * differ only in layout, and the sent one always hides the sender.
 */
using Android.Graphics;
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Views;
using Binding;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using FFImageLoading;
using FFImageLoading.Transformations;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using Java.Lang;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems {
    /// <summary>
    /// The title view is found under the file_name id. Long presses on the bubble raise the
    /// holder's long-click event; other views go to the base handling.
    /// </summary>
    public class WebsitePreviewHolder : AbstractMessageHolder {
        public WebsitePreviewHolder(View view, FlexibleAdapter adapter) : base(view, adapter) {
            view.SetOnClickListener(this);
            MessageBubble = view?.FindViewById<ConstraintLayout>(Resource.Id.message_body);
            Favicon = view?.FindViewById<AppCompatImageView>(Resource.Id.website_favicon);
            Title = view?.FindViewById<AppCompatTextView>(Resource.Id.file_name);
            Summary = view?.FindViewById<AppCompatTextView>(Resource.Id.website_digest);
            MessageBubble?.SetOnClickListener(this);
            MessageBubble?.SetOnLongClickListener(this);
        }

        public WebsitePreviewHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter,
            stickyHeader) {
            view.SetOnClickListener(this);
            MessageBubble = view?.FindViewById<ConstraintLayout>(Resource.Id.message_body);
            Favicon = view?.FindViewById<AppCompatImageView>(Resource.Id.website_favicon);
            Title = view?.FindViewById<AppCompatTextView>(Resource.Id.file_name);
            Summary = view?.FindViewById<AppCompatTextView>(Resource.Id.website_digest);
            MessageBubble?.SetOnClickListener(this);
            MessageBubble?.SetOnLongClickListener(this);
        }

        public ConstraintLayout MessageBubble { get; }

        public AppCompatImageView Favicon { get; }

        public AppCompatTextView Title { get; }

        public AppCompatTextView Summary { get; }

        public override bool OnLongClick(View view) {
            if (view == MessageBubble) {
                InvokeLongClickEvent(view);
                return true;
            }
            return base.OnLongClick(view);
        }
    }

    public abstract class WebsitePreview : AbstractMessageItem {
        public Uri Icon { get; }

        public Uri Website { get; }

        public string Title { get; }

        public string Digest { get; }

        public WebsitePreview(SQLiteChatMessage message, bool showSender) : base(message, showSender) {
            // JSON null content leaves every property null, so binding shows empty text and the
            // default icon.
            var obj = JsonConvert.DeserializeObject<WebsitePreviewMessage>(message.Content);
            if (obj == null) {
                return;
            }

            Website = obj.Website;
            Title = obj.Title;
            Icon = obj.Favicon;
            Digest = obj.Digest;
        }

        public override Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter) {
            return new WebsitePreviewHolder(view, adapter);
        }

        public override void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object viewHolder,
            int position, IList<Java.Lang.Object> payloads) {
            base.BindViewHolder(adapter, viewHolder, position, payloads);
            if (!(viewHolder is WebsitePreviewHolder holder)) {
                return;
            }

            holder.Title.Text = Title;
            holder.Summary.Text = string.IsNullOrEmpty(Digest) && Website != null ? $"{Website.Scheme}://{Website.Host}" : Digest;
            // The default icon is set before any load, so a recycled row starts from it rather
            // than from another site's favicon.
            holder.Favicon.SetImageDrawable(holder.Favicon.Context.TintVectorDrawable(Resource.Drawable.ic_public_black_24dp, Resource.Color.accentColor));
            if (Icon != null) {
                // AbsoluteUri gives the loader the full address string; the loaded image is
                // rounded and downsampled to the view's current width.
                ImageService.Instance.LoadUrl(Icon.AbsoluteUri)
                    .Transform(new CornersTransformation(10))
                    .DownSample(holder.Favicon.Width)
                    .Into(holder.Favicon);
            }

            // A null status view skips the state display below.
            if (holder.Status == null) {
                return;
            }

            // Sent shows the status mark, Failed hides it in place and shows resend, and any other
            // state hides both; VoicemailMessage applies the same rule.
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
    }

    public class WebsitePreviewReceived : WebsitePreview {
        public WebsitePreviewReceived(SQLiteChatMessage message, bool showSender) : base(message, showSender) {
        }

        public override int LayoutRes => Resource.Layout.website_preview_received;
    }

    public class WebsitePreviewSent : WebsitePreview {
        /// <summary>
        /// Sent previews always pass false, so the sender is never shown.
        /// </summary>
        public WebsitePreviewSent(SQLiteChatMessage message) : base(message, false) {
        }

        public override int LayoutRes => Resource.Layout.website_preview_sent;
    }
}
