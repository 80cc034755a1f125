namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    using System;

    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;

    using DavideSteduto.FlexibleAdapter;
    using DavideSteduto.FlexibleAdapter.ViewHolders;

    /// <summary>
    /// Declares a generic message item view holder.
    /// </summary>
    public abstract class AbstractMessageHolder : FlexibleViewHolder
    {
        /* Properties Start */

        /// <summary>
        /// Gets the icon.
        /// </summary>
        public AppCompatImageView Icon { get; }

        /// <summary>
        /// Gets the nickname.
        /// </summary>
        public AppCompatTextView Nickname { get; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        public ProgressBar Status { get; }

        /// <summary>
        /// Gets the resend button.
        /// </summary>
        public AppCompatImageView ResendButton { get; }

        /* Properties End */

        /* Events Start */

        /// <summary>
        /// Occurs when long clicked on avatar.
        /// </summary>
        public event EventHandler AvatarLongClick;

        /// <summary>
        /// Occurs when long clicked in message area.
        /// </summary>
        public event EventHandler MessageLongClick;

        /* Events End */

        /* Constructor Start */

        // Constructor for abstract message holders
        protected AbstractMessageHolder(View view, FlexibleAdapter adapter)
            : base(view, adapter)
        {
            // Any of these views may be missing from a given layout, which is why the calls below
            // use null-conditional access.
            this.Icon = view.FindViewById<AppCompatImageView>(Resource.Id.messageImage);
            this.Nickname = view.FindViewById<AppCompatTextView>(Resource.Id.messageNickname);
            this.Status = view.FindViewById<ProgressBar>(Resource.Id.messageStatus);
            this.ResendButton = view.FindViewById<AppCompatImageView>(Resource.Id.resendButton);

            // Removing the root listeners means only the icon, the resend button and the views
            // chosen by subclasses react to taps.
            view.SetOnClickListener(null);
            view.SetOnLongClickListener(null);

            this.Icon?.SetOnClickListener(this);
            this.Icon?.SetOnLongClickListener(this);
            this.ResendButton?.SetOnClickListener(this);
        }

        protected AbstractMessageHolder(View view, FlexibleAdapter adapter, bool stickyHeader)
            : base(view, adapter, stickyHeader)
        {
            this.Icon = view.FindViewById<AppCompatImageView>(Resource.Id.messageImage);
            this.Nickname = view.FindViewById<AppCompatTextView>(Resource.Id.messageNickname);
            this.Status = view.FindViewById<ProgressBar>(Resource.Id.messageStatus);
            this.ResendButton = view.FindViewById<AppCompatImageView>(Resource.Id.resendButton);

            view.SetOnClickListener(null);
            view.SetOnLongClickListener(null);

            this.Icon?.SetOnClickListener(this);
            this.Icon?.SetOnLongClickListener(this);
            this.ResendButton?.SetOnClickListener(this);
        }

        /* Constructor End */

        public override bool OnLongClick(View view)
        {
            // A long press on the avatar is consumed here; any other view falls through to the
            // adapter's default handling.
            if (view == this.Icon)
            {
                this.AvatarLongClick?.Invoke(view, EventArgs.Empty);
                return true;
            }

            return base.OnLongClick(view);
        }

        /// <summary>
        /// Invokes the <see cref="MessageLongClick"/> event.
        /// </summary>
        /// <param name="view">The long pressed view.</param>
        public void InvokeLongClickEvent(View view)
        {
            this.MessageLongClick?.Invoke(view, EventArgs.Empty);
        }

        /// <summary>
        /// Unsubscribes all long click handlers.
        /// </summary>
        public void UnsubscribeAllLongClickHandlers()
        {
            // Clearing both events before every bind stops a recycled holder from notifying the
            // item it was bound to before.
            this.AvatarLongClick = null;
            this.MessageLongClick = null;
        }
        /* Method End */
    }
}
