/*
 * Chat list item for an image the user sent. Binding follows the received image item, with three
 * differences: the guideline is at 0.3 for wide images, the source is chosen by the form of
 * MediaUrl, and the send status is shown through the status view and resend button. The load
 * handle and target view are kept from bind to unbind, so an unfinished load can be cancelled.
 * Until then, ReloadImage can repeat the load into the same view.
 */
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Views;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Interfaces;
using DavideSteduto.FlexibleAdapter;
using FFImageLoading;
using FFImageLoading.Work;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    public sealed class MediaMessageSent : MediaMessage
    {
        /// <summary>
        /// Handle of the latest load, kept so an unfinished request can be cancelled when the row
        /// is unbound.
        /// </summary>
        private IScheduledWork imageLoadingTask;
        /// <summary>
        /// Target of the last load. It is non-null only between bind and unbind, which is the
        /// window in which ReloadImage has any effect.
        /// </summary>
        private AppCompatImageView reloadableImageView;

        public MediaMessageSent(SQLiteChatMessage message) : base(message, false) { Draggable = false; Swipeable = false; }

        public override int LayoutRes => Resource.Layout.item_message_media_sent;

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            base.BindViewHolder(adapter, viewHolder, position, payloads);

            if (!(viewHolder is MediaMessageHolder holder))
            {
                return;
            }

            var constraintSet = new ConstraintSet();
            constraintSet.Clone(holder.LayoutRoot);

            // The ratio is formatted with the invariant culture so the decimal separator is always
            // a dot. For example, a Ratio of 0.75 gives "0.75:1".
            constraintSet.SetDimensionRatio(Resource.Id.messageBubble, FormattableString.Invariant($"{Ratio:F2}:1"));
            // A Ratio above 1, such as 1.5, moves the guideline to 0.3, while square or tall
            // images keep 0.5. Received images use 0.7 instead.
            constraintSet.SetGuidelinePercent(Resource.Id.guideline, Ratio > 1.0f ? 0.3f : 0.5f);
            constraintSet.ApplyTo(holder.LayoutRoot);

            holder.PlayButton.Visibility = ViewStates.Gone;

            // Removes the previous row's picture so it does not show while the new load is in
            // progress.
            holder.MessageBubble.SetImageResource(Android.Resource.Color.Transparent);

            // A MediaUrl beginning with "/" is read as a file path with LoadFile. Anything else
            // goes through LoadDiskCacheOrByteStream together with the thumbnail.
            if (MediaUrl.StartsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                imageLoadingTask = ImageService.Instance
                                               .LoadFile(MediaUrl)
                                               .DownSample(holder.MessageBubble.Width)
                                               .Into(holder.MessageBubble);
            }
            else
            {
                imageLoadingTask = ImageService.Instance
                                               .LoadDiskCacheOrByteStream(MediaUrl, Thumbnail)
                                               .DownSample(holder.MessageBubble.Width)
                                               .Into(holder.MessageBubble);
            }

            reloadableImageView = holder.MessageBubble;

            // Sending shows the status view, and Failed swaps it for the resend button. Any other
            // status hides both. Invisible keeps the status view's space in the layout, while Gone
            // removes the button entirely.
            switch (Status)
            {
                case MessageStatus.Sending:
                    holder.Status.Visibility      = ViewStates.Visible;
                    holder.ResendButton.Visibility = ViewStates.Gone;
                    break;
                case MessageStatus.Failed:
                    holder.Status.Visibility      = ViewStates.Invisible;
                    holder.ResendButton.Visibility = ViewStates.Visible;
                    break;
                default:
                    holder.Status.Visibility      = ViewStates.Invisible;
                    holder.ResendButton.Visibility = ViewStates.Gone;
                    break;
            }
        }

        public override void UnbindViewHolder(FlexibleAdapter adapter, Object holder, int position)
        {
            base.UnbindViewHolder(adapter, holder, position);

            // Only an incomplete load is cancelled, so it cannot finish into a view that has since
            // been reused.
            if (imageLoadingTask?.IsCompleted == false)
            {
                imageLoadingTask?.Cancel();
            }

            reloadableImageView = null;
        }

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter) => new MediaMessageHolder(view, adapter);

        public override void ReloadImage()
        {
            if (reloadableImageView != null)
            {
                // Uses the same source choice as BindViewHolder, so a reload reads from the same
                // place as the first load.
                if (MediaUrl.StartsWith("/", StringComparison.OrdinalIgnoreCase))
                {
                    imageLoadingTask = ImageService.Instance
                                                   .LoadFile(MediaUrl)
                                                   .DownSample(reloadableImageView.Width)
                                                   .Into(reloadableImageView);
                }
                else
                {
                    imageLoadingTask = ImageService.Instance
                                                   .LoadDiskCacheOrByteStream(MediaUrl, Thumbnail)
                                                   .DownSample(reloadableImageView.Width)
                                                   .Into(reloadableImageView);
                }
            }
        }
    }
}
