/*
 * Sent image or video row, shown without a sender label. Bind sizes the bubble, loads either the
 * local file being sent, a path starting with "/", or the remote thumbnail, and shows the sending
 * or failed state. The bound holder is cached so UpdateProgress and ReloadImage can reach its
 * views, and UnbindViewHolder cancels an unfinished load and clears that cache, which turns both
 * calls into no-ops.
 */
namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    using System;
    using System.Collections.Generic;

    using Android.Support.Constraints;
    using Android.Support.V4.App;
    using Android.Views;
    using Android.Widget;
    using ChatClient.VM;

    using DavideSteduto.FlexibleAdapter;

    using FFImageLoading;
    using FFImageLoading.Views;
    using FFImageLoading.Work;

    using Interfaces;
    using Java.Lang;
    using Newtonsoft.Json;
    using Utilities;

    using Object = Java.Lang.Object;

    /// <summary>
    /// Sent MediaType message.
    /// </summary>
    public sealed class MediaBundleSent : MediaBundleMessage
    {
        /// <summary>
        /// The image loading task.
        /// </summary>
        private IScheduledWork imageLoadingTask = null;

        /// <summary>
        /// The holder this item is bound to, or null while it is not bound.
        /// </summary>
        private MediaMessageHolder holder;

        /* Constructor Start */

        /// <summary>
        /// Creates a <see cref="MediaBundleSent"/> item.
        /// </summary>
        /// <param name="message">
        /// The interface representation of the <see cref="MediaBundleMessage"/>.
        /// </param>
        public MediaBundleSent(SQLiteChatMessage message)
            : base(message, false)
        {
            // Rows of this kind cannot be dragged or swiped in the adapter.
            Draggable = false;
            Swipeable = false;
        }

        /* Constructor End */

        public override int LayoutRes => Resource.Layout.item_media_send;

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            base.BindViewHolder(adapter, viewHolder, position, payloads);
            // The pattern variable shadows the field, which is why the cache below is written
            // through this.
            if (!(viewHolder is MediaMessageHolder holder))
            {
                return;
            }

            // Cache the view
            this.holder = holder;

            // The play button appears only for videos.
            holder.PlayButton.Visibility = Type == MediaType.Video ? ViewStates.Visible : ViewStates.Gone;

            // Adjust image bubble size
            ConstraintSet set = new ConstraintSet();
            set.Clone(holder.LayoutRoot);
            set.SetDimensionRatio(Resource.Id.messageBubble, FormattableString.Invariant($"{WHRatio:F2}:1"));
            // Wide media (ratio above 1) put the guideline at 30 percent, all other media at 50
            // percent; the received row uses 70 percent for wide media.
            set.SetGuidelinePercent(Resource.Id.guideline, WHRatio > 1 ? 0.3f : 0.5f);
            set.ApplyTo(holder.LayoutRoot);

            // Set placeholder
            holder.MessageBubble.SetImageResource(Android.Resource.Color.Transparent);

            // Temp files are stored on SD card!!!
            if (MediaUrl.StartsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                // A local path is loaded from the disk cache or from the path itself, downsampled
                // to the bubble's width.
                this.imageLoadingTask = ImageService.Instance.LoadDiskCacheOrUrl(MediaUrl)
                    .DownSample(holder.MessageBubble.Width)
                    .Into(holder.MessageBubble);
            }
            else
            {
                // Show original thumb
                this.imageLoadingTask = ImageService.Instance.LoadAnyDiskCacheOrFallbackUrl(MediaUrl + "?type=thumb", MediaUrl + "?type=blur")
                   .DownSample(holder.MessageBubble.Width)
                   .Into(holder.MessageBubble);
            }

            // Show status
            switch (Status)
            {
                // Sending shows the spinner and hides resend; Failed makes the spinner Invisible,
                // keeping its space, and shows resend; every other status hides both.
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

        /* ViewHolder Start */

        public override void UnbindViewHolder(FlexibleAdapter adapter, Object holder, int position)
        {
            base.UnbindViewHolder(adapter, holder, position);
            // Only a load that has not completed is cancelled; clearing the cached holder makes
            // later progress and reload calls return at once.
            if (imageLoadingTask?.IsCompleted == false)
            {
                imageLoadingTask?.Cancel();
            }

            this.holder = null;
        }

        /* ViewHolder End */

        public void UpdateProgress(int percentage, FragmentActivity activity)
        {
            if (holder == null) return;
            // The update is posted to the UI thread, where views must be changed.
            activity.RunOnUiThread(() =>
            {
                // The holder is read again inside the posted action because an unbind between
                // posting and running can set it to null.
                var current = holder;
                if (current == null) return;
                current.Indicator.Indeterminate = false;
                current.Indicator.Progress = percentage;
                // At 99 or 100 the indicator switches to indeterminate; below that it shows the
                // exact percentage.
                if (percentage >= 99) current.Indicator.Indeterminate = true;
            });
        }

        public override void ReloadImage()
        {
            // Without a bound holder there is no view to load into.
            if (this.holder == null)
            {
                return;
            }

            // Temp files are stored on SD card!!!
            if (MediaUrl.StartsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                // On reload a local file is read straight from its path, not through the
                // cache-or-URL lookup the bind uses.
                this.imageLoadingTask = ImageService.Instance.LoadFile(MediaUrl)
                    .DownSample(this.holder.MessageBubble.Width)
                    .Into(this.holder.MessageBubble);
            }
            else
            {
                // Show original thumb
                this.imageLoadingTask = ImageService.Instance.LoadAnyDiskCacheOrFallbackUrl(MediaUrl + "?type=thumb", MediaUrl + "?type=blur")
                   .DownSample(this.holder.MessageBubble.Width)
                   .Into(this.holder.MessageBubble);
            }
        }
    }
}
