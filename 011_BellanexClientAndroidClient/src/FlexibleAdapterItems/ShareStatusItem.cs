/*
 * Shows, for each recipient, how sharing something to them turned out. ShareStatusItem keeps the
 * recipient's name, avatar URL and nullable status, and binds them into the user_list_item layout
 * through ShareStatusViewHolder. The status becomes colored text: true means completed, false
 * means failed and null means pending. ExtraItemViewHolder, also declared here, wraps the
 * item_extra binding for other items such as search results.
 */
using System;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;
using Binding;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using DavideSteduto.FlexibleAdapter.ViewHolders;
using Java.Lang;
using Bellanex.Client.AndroidClient.Utilities;
using FFImageLoading;
using FFImageLoading.Transformations;
using System.Collections.Generic;
using Bellanex.Client.AndroidClient.Models;
using Android.Graphics;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems {
    /// <summary>
    /// Exposes the generated item_extra binding as R so items can reach its views by name.
    /// </summary>
    class ExtraItemViewHolder : FlexibleViewHolder {
        public item_extra R;
        public ExtraItemViewHolder(View view, FlexibleAdapter adapter) : base(view, adapter) {
            R = new item_extra(view);
        }

        public ExtraItemViewHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter, stickyHeader) {
            R = new item_extra(view);
        }
    }
    
    public class ShareStatusItem : AbstractFlexibleItem {
        public ShareStatusItem(Models.Recipient recipient) {
            // The avatar URL is resolved once, from the recipient's id and type, through the
            // client session. An empty result leaves only the tinted default icon in place.
            AvatarUrl = Main.Client.GetSessionAvatar(recipient.Id, recipient.Type);
            Name = recipient.Name;
            Status = recipient.Status;
        }

        public string AvatarUrl { get; }

        public string Name { get; }

        /// <summary>
        /// Null means pending; true and false mean completed and failed, as mapped in
        /// BindViewHolder.
        /// </summary>
        public bool? Status { get; }

        public override void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object viewHolder, int position, IList<Java.Lang.Object> payloads) {
            // A holder of any other type is left untouched.
            if (!(viewHolder is ShareStatusViewHolder holder)) {
                return;
            }

            holder.ProfileName.Text = Name;
            var context = holder.ShareStatus.Context;
            if (Status.HasValue) {
                if (Status.Value) {
                    holder.ShareStatus.Text = context.GetString(Resource.String.shared_status_completed);
                    holder.ShareStatus.SetTextColor(Color.DarkGreen);
                }
                else {
                    holder.ShareStatus.Text = context.GetString(Resource.String.shared_status_failed);
                    holder.ShareStatus.SetTextColor(Color.Red);
                }
            }
            else {
                holder.ShareStatus.Text = context.GetString(Resource.String.shared_status_pending);
                holder.ShareStatus.SetTextColor(Color.Gray);
            }

            // The tinted default icon is set first, so a recycled view starts from it rather than
            // from a previous recipient's picture. The remote avatar then replaces it once loaded,
            // rounded and downsampled to the icon's current width.
            holder.ProfileIcon.SetImageDrawable(holder.ProfileIcon.Context.TintVectorDrawable(Resource.Drawable.ic_account_multiple_black_24dp, Resource.Color.secondaryColor));
            if (!string.IsNullOrEmpty(AvatarUrl)) {
                ImageService.Instance.LoadUrl(AvatarUrl)
                    .Transform(new CornersTransformation(10))
                    .DownSample(holder.ProfileIcon.Width)
                    .Into(holder.ProfileIcon);
            }
        }

        public override Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter) {
            return new ShareStatusViewHolder(view, adapter);
        }

        /// <summary>
        /// Equality uses name and status but not the avatar, so a status change makes the item
        /// differ from its earlier copy.
        /// </summary>
        public override bool Equals(Java.Lang.Object o) {
            if (o is ShareStatusItem q) {
                return Name == q.Name && Status == q.Status;
            }
            return false;
        }

        public override int LayoutRes => Resource.Layout.user_list_item;
    }

    /// <summary>
    /// Pulls the picture, display name and notes views from the user_list_item binding. The notes
    /// view carries the share status text.
    /// </summary>
    public class ShareStatusViewHolder : AbstractMessageHolder {
        public Android.Support.V7.Widget.AppCompatImageView ProfileIcon { get; }

        public AppCompatTextView ProfileName { get; }

        public AppCompatTextView ShareStatus { get; }

        public ShareStatusViewHolder(View view, FlexibleAdapter adapter) : base(view, adapter) {
            var binding = new user_list_item(view);
            ProfileIcon = binding.ProfilePicture;
            ProfileName = binding.ProfileDisplayName;
            ShareStatus = binding.ProfileNotes;
        }

        public ShareStatusViewHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter, stickyHeader) {
            var binding = new user_list_item(view);
            ProfileIcon = binding.ProfilePicture;
            ProfileName = binding.ProfileDisplayName;
            ShareStatus = binding.ProfileNotes;
        }
    }
}
