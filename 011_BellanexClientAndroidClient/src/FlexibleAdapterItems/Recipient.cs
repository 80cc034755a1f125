/*
 * Selectable list entry for a chat participant. It can be built from a phone number, a user, a
 * session id or a stored model, and converted back to that model or to a group-creation request
 * item. Binding shows the name, the profile picture for Id, and a checkbox that appears only when
 * Selectable is set. Filter matches a typed key against the name and its pinyin spelling. Equality
 * uses Id, Name and Type, while the hash uses Id alone.
 */
using System;
using System.Collections.Generic;
using AccessPoint.API.Models;
using Android.Widget;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Utilities;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    public sealed class Recipient : AbstractFlexibleItem, IFilterable
    {
        public override int LayoutRes => Resource.Layout.item_generic;

        public string Name { get; }

        public long Id { get; }

        public Bellanex.Interfaces.UidType Type { get; }

        public long Voucher { get; }

        public APIRelationshipVia VoucherType { get; }

        public string Mobile { get; }

        public bool IsAdmin { get; }

        public bool IsSelected { get; set; } 

        /// <summary>
        /// Makes entries selectable. The three constructors chained to this one inherit that
        /// setting.
        /// </summary>
        public Recipient()
        {
            Selectable = true;
        }

        public Recipient(string mobile, string name = null, bool admin = false) : this()
        {
            Id = 0;
            Type = Bellanex.Interfaces.UidType.User;
            Mobile = mobile;
            Voucher = 0;
            VoucherType = APIRelationshipVia.Phone;
            IsAdmin = admin;
            // With a name, the label combines name and number, for example "Ann" and "555" give
            // "Ann (555)". Without a name, the label is the number alone. Id stays 0 and
            // VoucherType is Phone, which is the case ToCreateGroupRequest handles first.
            Name = name != null ? $"{name} ({mobile})" : mobile;
        }

        public Recipient(UserInfo user, bool admin, long voucher = 0, APIRelationshipVia voucherType = default) : this()
        {
            Id = user.Uid;
            Name = user.Name;
            Type = Bellanex.Interfaces.UidType.User;
            Voucher = voucher;
            VoucherType = voucherType;
            IsAdmin = admin;
            Mobile = string.Empty;
        }

        public Recipient(long sessionId, Bellanex.Interfaces.UidType sessionType, string name , bool admin, long voucher = 0, APIRelationshipVia voucherType = default) : this()
        {
            Id = sessionId;
            Name = name;
            Type = sessionType;
            Voucher = voucher;
            VoucherType = voucherType;
            IsAdmin = admin;
            Mobile = string.Empty;
        }

        /// <summary>
        /// This constructor is not chained to the parameterless one, so selectability comes from
        /// the argument. Mobile is not copied from the model and stays null.
        /// </summary>
        public Recipient(AndroidClient.Models.Recipient recipient, bool selectable = true)
        {
            Id = recipient.Id;
            Name = recipient.Name;
            Type = recipient.Type;
            Voucher = recipient.Voucher;
            VoucherType = recipient.VoucherType;
            IsAdmin = recipient.IsAdmin;

            Selectable = selectable;
        }

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            if (!(viewHolder is GenericItemHolder holder))
            {
                return;
            }

            // Profile info is looked up with Id and the user type, and null is passed as the last
            // argument.
            UIHelpers.SetProfileInfo(Id, Bellanex.Interfaces.UidType.User, holder.Icon, null);
            holder.Name.Text = Name;
            holder.Checkbox.Visibility = Selectable ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            // The checkbox only displays IsSelected. This item never writes the checkbox state
            // back.
            holder.Checkbox.Checked = IsSelected;
        }

        public override Object CreateViewHolder(Android.Views.View view, FlexibleAdapter adapter) => new GenericItemHolder(view, adapter);

        /// <summary>
        /// Id, Name and Type must all match, so the same id with a different label counts as a
        /// different entry.
        /// </summary>
        public override bool Equals(Object obj) => obj is Recipient recipient && Id == recipient.Id && Name == recipient.Name && Type == recipient.Type;

        /// <summary>
        /// Hashing Id alone agrees with Equals, which also requires equal ids.
        /// </summary>
        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Name;

        /// <summary>
        /// Copies every field except Mobile into the stored model, the reverse of the model
        /// constructor.
        /// </summary>
        public static AndroidClient.Models.Recipient ToModel(Recipient recipient) => new AndroidClient.Models.Recipient
        { 
            Id = recipient.Id, 
            Name = recipient.Name, 
            Type = recipient.Type, 
            Voucher = recipient.Voucher, 
            VoucherType = recipient.VoucherType, 
            IsAdmin = recipient.IsAdmin 
        };

        public static APICreateGroupChatItem ToCreateGroupRequest(Recipient recipient)
        {
            // Contacts added by number have no uid; the number is sent as the relationship string,
            // or the display name when the number was not kept.
            if (recipient.VoucherType == APIRelationshipVia.Phone)
            {
                // A phone contact sets only the admin flag, the relationship and the string. Uid,
                // UidType and RelationshipVia keep their defaults.
                return new APICreateGroupChatItem
                {
                    IsAdmin            = recipient.IsAdmin,
                    Relationship       = APIRelationshipVia.Phone,
                    RelationshipViaStr = string.IsNullOrEmpty(recipient.Mobile) ? recipient.Name : recipient.Mobile,
                };
            }

            // Any other relationship sends the uid, the type cast to a byte and the voucher as
            // RelationshipVia, with an empty relationship string.
            return new APICreateGroupChatItem
            {
                IsAdmin            = recipient.IsAdmin,
                Uid                = recipient.Id,
                UidType            = (byte) recipient.Type,
                Relationship       = recipient.VoucherType,
                RelationshipViaStr = string.Empty,
                RelationshipVia    = recipient.Voucher,
            };
        }

        public bool Filter(Java.Lang.Object constraint)
        {
            // Only Java strings are accepted as filter text. Any other constraint, including null,
            // returns false.
            if (!(constraint is Java.Lang.String text))
            {
                return false;
            }

            var key = text.ToString();

            // The pinyin is joined with an empty separator, so a key can run across syllables.
            // Both tests ignore case.
            return Name.Contains(key, StringComparison.OrdinalIgnoreCase) || TinyPinyin.PinyinConverter.ToStandardPinyin(Name, "").Contains(key, StringComparison.OrdinalIgnoreCase);
        }
    }
}
