using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Interfaces;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using DavideSteduto.FlexibleAdapter.ViewHolders;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// One received contact request: who sent it, their message and when. Id is the server id of
    /// the request message, which accepting the request names.
    /// </summary>
    public sealed class FriendRequest : AbstractFlexibleItem
    {
        public long Id { get; }

        public long SenderId { get; }

        public AddFriendsRequestStatus Status { get; set; }

        public string Message { get; }

        public DateTime Timestamp { get; }

        public FriendRequest(AddFriendsRequest request)
        {
            Id = request.InstanceReceiveTime;
            SenderId = request.Uid;
            Status = (AddFriendsRequestStatus)request.Status;
            Message = request.Introduce;
            // RequestTime is a UTC Windows file time, shown in local time.
            Timestamp = DateTime.FromFileTimeUtc(request.RequestTime).ToLocalTime();
        }

        public override int LayoutRes => Resource.Layout.item_friend_request;

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            if (!(viewHolder is FriendRequestHolder holder))
            {
                return;
            }

            UIHelpers.SetProfileInfo(SenderId, UidType.User, holder.ProfileIcon, holder.DisplayName);
            holder.RequestMessage.Text = Message;
            // Only a pending request can still be accepted from the list.
            holder.AcceptButton.Enabled = Status == AddFriendsRequestStatus.Pending;
            holder.AcceptButton.SetText(Status == AddFriendsRequestStatus.Accepted ? Resource.String.added_as_friend : Resource.String.accept_friend_request);
        }

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter) => new FriendRequestHolder(view, adapter);

        public override bool Equals(Object obj) => obj is FriendRequest request && Id == request.Id && Status == request.Status;

        public override int GetHashCode() => Id.GetHashCode();
    }

    /// <summary>
    /// Holder for item_friend_request; the accept button goes to the adapter's item click, which
    /// tells it from the row by the clicked view.
    /// </summary>
    internal class FriendRequestHolder : FlexibleViewHolder
    {
        public AppCompatImageView ProfileIcon { get; }

        public AppCompatTextView DisplayName { get; }

        public AppCompatTextView RequestMessage { get; }

        public AppCompatButton AcceptButton { get; }

        public FriendRequestHolder(View view, FlexibleAdapter adapter) : base(view, adapter)
        {
            ProfileIcon = view.FindViewById<AppCompatImageView>(Resource.Id.ProfileIcon);
            DisplayName = view.FindViewById<AppCompatTextView>(Resource.Id.DisplayName);
            RequestMessage = view.FindViewById<AppCompatTextView>(Resource.Id.RequestMessage);
            AcceptButton = view.FindViewById<AppCompatButton>(Resource.Id.AcceptButton);
            AcceptButton.SetOnClickListener(this);
        }
    }
}
