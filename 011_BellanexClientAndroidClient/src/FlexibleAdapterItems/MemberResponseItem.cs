/*
 * Sectionable, filterable adapter item for one member's response. The constructor looks up the
 * member's display name in the conversation and derives an uppercase pinyin form; that form gives
 * the fast-scroll bubble letter and, together with the name, drives the case-insensitive search
 * filter. Bind fills avatar, name and timestamp on a MemberResponseHolder.
 */
namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Android.Support.V7.Widget;
    using Android.Views;

    using Java.Lang;

    using ChatClient.VM;

    using DavideSteduto.FlexibleAdapter;
    using DavideSteduto.FlexibleAdapter.Items;

    using Client.AndroidClient.Utilities;

    using Object = Java.Lang.Object;

    public class MemberResponseItem : AbstractSectionableItem, IFilterable
    {
        public long UserId { get; }

        public long ConversationId { get; }

        public ResponseType Status { get; }

        public string Timestamp { get; }

        public string Name { get; }

        public string PhoneticName { get; }

        /* Constructor Start */

        public MemberResponseItem(long userId, long conversationId, ResponseType status, string timestamp)
            : base((Object)null)
        {
            // The base call passes a null header, so the item starts without one.
            UserId = userId;
            ConversationId = conversationId;
            Status = status;
            Timestamp = timestamp;

            // When the lookup gives a null or empty name, PhoneticName stays null.
            Name = Main.Client.GetUserDisplayName(userId, conversationId, false);
            if (!string.IsNullOrEmpty(Name))
            {
                // Pinyin syllables are joined with spaces and uppercased by invariant rules, so
                // the bubble letter and filter do not depend on the device locale.
                PhoneticName = TinyPinyin.PinyinConverter.ToStandardPinyin(Name, " ").ToUpperInvariant();
            }
        }

        /* Constructor End */

        /* FlexibleItem Start */

        public override int LayoutRes => Resource.Layout.item_response;

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            if (!(viewHolder is MemberResponseHolder holder))
            {
                return;
            }

            UIHelpers.SetProfileInfo(UserId, ConversationId, holder.ProfileIcon, holder.DisplayName);
            holder.Timestamp.Text = Timestamp;
            // The status view is collapsed on every bind, so Status is not shown in this row.
            holder.Status.Visibility = ViewStates.Gone;
        }

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter)
        {
            return new MemberResponseHolder(view, adapter);
        }

        public override bool Equals(Object obj)
        {
            // Equal items match on user, conversation, status and timestamp text.
            return obj is MemberResponseItem item
                && item.UserId == UserId
                && item.ConversationId == ConversationId
                && item.Status == Status
                && item.Timestamp == Timestamp;
        }

        /* FlexibleItem End */

        /* IFilterable Start */
        public override string GetBubbleText(int position)
        {
            // A PhoneticName of "WANG WEI" gives the bubble "W"; a null or empty one gives "-".
            return PhoneticName?.Length > 0 ? PhoneticName[0].ToString(CultureInfo.InvariantCulture) : "-";
        }

        public override string ToString()
        {
            return Name;
        }

        public bool Filter(Object constraint)
        {
            // Only a Java string is accepted as constraint; any other value filters the item out.
            if (!(constraint is Java.Lang.String))
            {
                return false;
            }

            string key = constraint.ToString();

            // An ordinal case-insensitive substring test on the name or the pinyin, so a search
            // can use either; a null name or pinyin simply does not match.
            return Name?.Contains(key, StringComparison.OrdinalIgnoreCase) == true
                || PhoneticName?.Contains(key, StringComparison.OrdinalIgnoreCase) == true;
        }
    }
}
