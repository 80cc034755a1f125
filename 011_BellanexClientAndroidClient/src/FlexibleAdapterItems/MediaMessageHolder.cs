/*
 * Looks up the views of a picture or media bundle row once, when the holder is built. Taps and
 * long presses on the picture bubble are routed back through this holder to the adapter's
 * listeners. Both constructors do the same lookups; the second also passes the sticky header flag
 * to the base holder.
 */
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Views;
using DavideSteduto.FlexibleAdapter;
using ZhangHai.MaterialProgressBar;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// Holder for picture and media bundle messages: the picture bubble, its constraint root, the
    /// play button of videos and the upload indicator. The bubble takes clicks and long presses.
    /// </summary>
    public class MediaMessageHolder : AbstractMessageHolder
    {
        public MediaMessageHolder(View view, FlexibleAdapter adapter) : base(view, adapter)
        {
            LayoutRoot = view.FindViewById<ConstraintLayout>(Resource.Id.messageRoot);
            MessageBubble = view.FindViewById<AppCompatImageView>(Resource.Id.messageBubble);
            PlayButton = view.FindViewById<AppCompatImageView>(Resource.Id.playButton);
            Indicator = view.FindViewById<MaterialProgressBar>(Resource.Id.send_progress);
            MessageBubble.SetOnClickListener(this);
            MessageBubble.SetOnLongClickListener(this);
        }

        /// <summary>
        /// Use this overload when the row can act as a sticky header; its lookups must stay in step
        /// with the first constructor.
        /// </summary>
        public MediaMessageHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter, stickyHeader)
        {
            LayoutRoot = view.FindViewById<ConstraintLayout>(Resource.Id.messageRoot);
            MessageBubble = view.FindViewById<AppCompatImageView>(Resource.Id.messageBubble);
            PlayButton = view.FindViewById<AppCompatImageView>(Resource.Id.playButton);
            Indicator = view.FindViewById<MaterialProgressBar>(Resource.Id.send_progress);
            MessageBubble.SetOnClickListener(this);
            MessageBubble.SetOnLongClickListener(this);
        }

        public ConstraintLayout LayoutRoot { get; }

        public AppCompatImageView MessageBubble { get; }

        public AppCompatImageView PlayButton { get; }

        public MaterialProgressBar Indicator { get; }

        /// <summary>
        /// A long press on the bubble raises the holder's long-click event and returns true, which
        /// consumes the press so no click follows. Any other view gets the base handling.
        /// </summary>
        public override bool OnLongClick(View view)
        {
            if (view == MessageBubble)
            {
                InvokeLongClickEvent(view);
                return true;
            }

            return base.OnLongClick(view);
        }
    }
}
