/*
 * Received image or video row. On bind it shows a play button for videos, sizes the bubble from
 * the media's width-to-height ratio and starts loading a downsampled thumbnail. The load task and
 * target view are kept so UnbindViewHolder can cancel an unfinished load and ReloadImage can load
 * again into the same view.
 */
namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    using System;
    using System.Collections.Generic;

    using Android.App;
    using Android.Support.Constraints;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;
    using ChatClient.VM;

    using DavideSteduto.FlexibleAdapter;

    using FFImageLoading;
    using FFImageLoading.Views;
    using FFImageLoading.Work;

    using Java.Lang;
    using Newtonsoft.Json;
    using Utilities;

    using Object = Java.Lang.Object;

    public sealed class MediaBundleReceived : MediaBundleMessage
    {
        private IScheduledWork imageLoadingTask;

        private AppCompatImageView reloadableImageView;

        public MediaBundleReceived(SQLiteChatMessage message, bool showSender)
            : base(message, showSender)
        {
            Draggable = false;
            Swipeable = false;
        }

        public override int LayoutRes => Resource.Layout.item_media_receive;

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            base.BindViewHolder(adapter, viewHolder, position, payloads);
            if (!(viewHolder is MediaMessageHolder holder))
            {
                return;
            }

            // Show play button
            holder.PlayButton.Visibility = Type == MediaType.Video ? ViewStates.Visible : ViewStates.Gone;

            // Adjust image bubble size
            ConstraintSet set = new ConstraintSet();
            set.Clone(holder.LayoutRoot);
            // Wide media (ratio above 1) put the guideline at 70 percent of the row, all other
            // media at 50 percent.
            set.SetGuidelinePercent(Resource.Id.guideline, WHRatio > 1 ? 0.7f : 0.5f);
            // Invariant formatting keeps a dot as decimal mark on every locale; a ratio of 1.777
            // becomes "1.78:1".
            set.SetDimensionRatio(Resource.Id.messageBubble, FormattableString.Invariant($"{WHRatio:F2}:1"));
            set.ApplyTo(holder.LayoutRoot);

            // Set placeholder
            holder.MessageBubble.SetImageResource(Android.Resource.Color.Transparent);

            // The bubble was just cleared to transparent so a recycled holder shows no old
            // picture; the thumb URL is requested with the blur URL as the second choice,
            // downsampled to the bubble's current width.
            imageLoadingTask = ImageService.Instance.LoadAnyDiskCacheOrFallbackUrl(MediaUrl + "?type=thumb", MediaUrl + "?type=blur")
                .DownSample(holder.MessageBubble.Width)
                .Into(holder.MessageBubble);
            // Kept so ReloadImage knows where to draw.
            reloadableImageView = holder.MessageBubble;
        }

        /* ViewHolder Start */

        public override void UnbindViewHolder(FlexibleAdapter adapter, Object holder, int position)
        {
            base.UnbindViewHolder(adapter, holder, position);
            // Only a load still running is cancelled; the view is dropped so a later reload does
            // not draw into a holder now showing another item.
            if (imageLoadingTask?.IsCompleted == false)
            {
                imageLoadingTask?.Cancel();
            }
            this.reloadableImageView = null;
        }

        public override void ReloadImage()
        {
            // Unlike the bind, this load is not downsampled.
            this.imageLoadingTask = ImageService.Instance.LoadAnyDiskCacheOrFallbackUrl(MediaUrl + "?type=thumb", MediaUrl + "?type=blur")
                .Into(this.reloadableImageView);
        }

        /* ViewHolder End */
    }
}
