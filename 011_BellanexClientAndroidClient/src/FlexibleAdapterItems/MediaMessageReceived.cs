/*
 * Chat list item for an image received in a conversation. On bind it reshapes the bubble to the
 * image's aspect ratio, clears the old picture and starts an FFImageLoading request into the
 * bubble, keeping the request handle and the target view in fields. Unbinding cancels an
 * unfinished request and drops the view. ReloadImage repeats the same load, so it only acts while
 * the item is bound.
 */
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Views;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Utilities;
using DavideSteduto.FlexibleAdapter;
using Bellanex.Client.AndroidClient;
using FFImageLoading;
using FFImageLoading.Work;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    public sealed class MediaMessageReceived : MediaMessage
    {
        /// <summary>
        /// Handle of the latest load. UnbindViewHolder uses it to cancel the request when the row
        /// is recycled before the image arrives.
        /// </summary>
        private IScheduledWork imageLoadingTask;
        /// <summary>
        /// View the image was last loaded into. It is set on bind and cleared on unbind, so it is
        /// non-null only while this item is bound to a row.
        /// </summary>
        private AppCompatImageView reloadableImageView;

        public MediaMessageReceived(SQLiteChatMessage message, bool showSender)
            : base(message, showSender) { Draggable = false; Swipeable = false; }

        public override int LayoutRes => Resource.Layout.item_message_media_received;

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            base.BindViewHolder(adapter, viewHolder, position, payloads);

            if (!(viewHolder is MediaMessageHolder holder))
            {
                return;
            }

            holder.PlayButton.Visibility = ViewStates.Gone;

            var constraintSet = new ConstraintSet();
            constraintSet.Clone(holder.LayoutRoot);

            // Invariant formatting keeps a dot as the decimal separator whatever the device
            // locale, which the ratio string needs. For example, a Ratio of 1.5 gives "1.50:1".
            constraintSet.SetDimensionRatio(Resource.Id.messageBubble, FormattableString.Invariant($"{Ratio:F2}:1"));
            // A Ratio above 1 places the guideline at 0.7. Square or tall images get 0.5.
            constraintSet.SetGuidelinePercent(Resource.Id.guideline, Ratio > 1.0f ? 0.7f : 0.5f);
            constraintSet.ApplyTo(holder.LayoutRoot);

            // Clears the picture left by the item previously bound to this recycled view before
            // the new load starts.
            holder.MessageBubble.SetImageResource(Android.Resource.Color.Transparent);

            imageLoadingTask = ImageService.Instance
               .LoadDiskCacheOrByteStream(MediaUrl, Thumbnail)
               .DownSample(holder.MessageBubble.Width)
               .Into(holder.MessageBubble);

            reloadableImageView = holder.MessageBubble;
        }

        public override void UnbindViewHolder(FlexibleAdapter adapter, Object holder, int position)
        {
            base.UnbindViewHolder(adapter, holder, position);

            // Only a load that is still running is cancelled, so it cannot later draw into a view
            // that now shows another message.
            if (imageLoadingTask?.IsCompleted == false)
            {
                imageLoadingTask?.Cancel();
            }

            // With the view dropped, ReloadImage does nothing until the next bind.
            reloadableImageView = null;
        }

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter) => new MediaMessageHolder(view, adapter);

        public override void ReloadImage()
        {
            if (reloadableImageView != null)
            {
                imageLoadingTask = ImageService.Instance
                                               .LoadDiskCacheOrByteStream(MediaUrl, Thumbnail)
                                               .DownSample(reloadableImageView.Width)
                                               .Into(reloadableImageView);
            }
        }
    }
}
