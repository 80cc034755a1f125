/*
 * Represents a chat user or phone contact chosen as a group member or invitee. It is built from
 * user info or group membership, compares by phone number or ID, and maps to the create-group and
 * add-member API requests. Phone recipients send a normalized number instead of an ID.
 */
using AccessPoint.API.Models;
using AccessPoint.API.V1.Models;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using System;

namespace Bellanex.Client.AndroidClient.Models
{
	public class Recipient
	{
		public Recipient() { }

		/// <summary>
		/// Initialises a new instance of the <see cref="Recipient"/> class.
		/// </summary>
		/// <param name="user">User info.</param>
		public Recipient(UserInfo user)
		{
			Avatar = user.AvatarUri;
			Id = user.Uid;
			Type = UidType.User;
			// A group ID of -1 asks for the display name outside any group; the GroupMember
			// constructor passes the real group ID instead.
			Name = Main.Client.GetUserDisplayName(user.Uid, -1, false);
			IsAdmin = false;
			Voucher = 0;
			VoucherType = APIRelationshipVia.Contact;
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="Recipient"/> class.
		/// </summary>
		/// <param name="user">User info.</param>
		public Recipient(GroupMember user)
		{
			Id = user.Uid;
			Type = UidType.User;
			Name = Main.Client.GetUserDisplayName(user.Uid, user.Gid, false);
			IsAdmin = user.IsAdmin;
			// Group members carry their group ID as the voucher; Avatar and Phone are not set by
			// this constructor.
			VoucherType = APIRelationshipVia.ChatGroup;
			Voucher = user.Gid;
		}

		public string Avatar { get; set; }
		
		public long Id { get; set; }
		
		public string Name { get; set; }
		
		public UidType Type { get; set; }
		
		public long Voucher { get; set; }
		
		public APIRelationshipVia VoucherType { get; set; }
		
		public bool IsAdmin { get; set; }
		
		public string Phone { get; set; }
		
		/// <summary>
		/// Gets or sets the message tracking number. Valid for confirm notifications only.
		/// </summary>
		public long MessageTrackingNumber { get; set; }
		
		/// <summary>
		/// Gets or sets the status of current notification.
		/// </summary>
		public bool? Status { get; set; }

		public override bool Equals(object obj)
		{
			if (!(obj is Recipient other)) return false;
			// Phone numbers are compared only when both sides are Phone recipients; in every other
			// case, IDs alone decide equality.
			if (VoucherType == other.VoucherType &&
			    VoucherType == APIRelationshipVia.Phone) return Phone == other.Phone;
			return Id == other.Id;
		}

		public override int GetHashCode()
		{
			// For non-phone recipients, the hash combines Id with Type.
			return VoucherType == APIRelationshipVia.Phone ? Phone.GetHashCode() : HashCode.Combine(Id, Type);
		}

		public static APICreateGroupChatItem ToCreateGroupRequest(Recipient recipient)
		{
			if (recipient.VoucherType == APIRelationshipVia.Phone)
				return new APICreateGroupChatItem
				{
					IsAdmin = recipient.IsAdmin,
					Relationship = APIRelationshipVia.Phone,
					RelationshipViaStr = recipient.Phone.Replace("+86", string.Empty).Replace(" ", string.Empty)
				};

			// Non-phone recipients are identified by Uid and UidType. The voucher type and voucher
			// become Relationship and RelationshipVia, and the text field is empty.
			return new APICreateGroupChatItem
			{
				IsAdmin = recipient.IsAdmin,
				Uid = recipient.Id,
				UidType = (byte)recipient.Type,
				Relationship = recipient.VoucherType,
				RelationshipViaStr = string.Empty,
				RelationshipVia = recipient.Voucher
			};
		}

		public static APIAddUserToChatGroup ToAddMemberRequest(Recipient recipient)
		{
			if (recipient.VoucherType == APIRelationshipVia.Phone)
				return new APIAddUserToChatGroup
				{
					Relationship = APIRelationshipVia.Phone,
					RelationshipViaStr = recipient.Phone.Replace("+86", string.Empty).Replace(" ", string.Empty),
					JoinType = (byte)(recipient.IsAdmin ? 1 : 0)
				};

			return new APIAddUserToChatGroup
			{
				UserID = recipient.Id,
				JoinType = (byte)(recipient.IsAdmin ? 1 : 0),
				Relationship = recipient.VoucherType,
				RelationshipViaStr = string.Empty,
				RelationshipVia = recipient.Voucher
			};
		}
	}
}
