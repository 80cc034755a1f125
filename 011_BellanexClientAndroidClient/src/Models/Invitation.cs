using AccessPoint.API.Models;
using AccessPoint.API.V1.Models;
using System;
using VoucherType = AccessPoint.API.Models.APIRelationshipVia;

namespace Bellanex.Client.AndroidClient.Models
{
	/// <summary>
	/// A person to invite, keyed either by mobile number or by user ID, with equality and hashing
	/// matching that choice.
	/// </summary>
	public class Invitation : IEquatable<Invitation>
	{
		public Invitation(string mobileNumber, string name = null)
		{
			Name = name ?? string.Empty;
			// Phone invitations carry no user ID, so UserId 0 here means none, not a real user.
			UserId = 0;
			Voucher = 0;
			VoucherType = VoucherType.Phone;
			MobileNumber = mobileNumber;
		}

		public Invitation(long userId)
		{
			Name = string.Empty;
			UserId = userId;
			Voucher = 0;
			VoucherType = VoucherType.Contact;
			MobileNumber = string.Empty;
		}

		public Invitation(long userId, VoucherType voucherType, long voucher)
		{
			Name = string.Empty;
			UserId = userId;
			Voucher = voucher;
			VoucherType = voucherType;
			MobileNumber = string.Empty;
		}

		public string Name { get; }
		
		public long UserId { get; }
		
		public long Voucher { get; }
		
		public VoucherType VoucherType { get; }
		
		public string MobileNumber { get; }

		public bool Equals(Invitation other)
		{
			if (other == null) return false;
			// Which key is compared depends on this instance's VoucherType: Phone compares mobile
			// numbers, and every other type compares user IDs.
			if (VoucherType == VoucherType.Phone)
				return MobileNumber == other.MobileNumber;
			return UserId == other.UserId;
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			return obj is Invitation other && Equals(other);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// A contact with UserId 5 hashes to 397 ^ 5 = 392. A phone invitation uses the
				// ordinal hash of the number, or 0 when it is null.
				var hashCode = VoucherType == VoucherType.Phone
					? (MobileNumber?.GetHashCode(StringComparison.Ordinal) ?? 0)
					: 397 ^ UserId.GetHashCode();
				return hashCode;
			}
		}

		public static bool operator ==(Invitation left, Invitation right)
		{
			// The static object.Equals returns true when both sides are null and false when only
			// one is, then calls Equals(object).
			return Equals(left, right);
		}

		public static bool operator !=(Invitation left, Invitation right)
		{
			return !Equals(left, right);
		}

		public static Invitation FromRecipient(Recipient recipient)
		{
			switch (recipient.VoucherType)
			{
				case APIRelationshipVia.Phone:
					return new Invitation(recipient.Phone, recipient.Name);
				case APIRelationshipVia.Contact:
					return new Invitation(recipient.Id);
				default:
					// Any type other than Phone or Contact, such as ChatGroup, keeps the
					// recipient's voucher and voucher type.
					return new Invitation(recipient.Id, recipient.VoucherType, recipient.Voucher);
			}
		}

		public static APIAddTeacherToSchool ToAddInstructorRequest(Invitation invitation, long schoolId)
		{
			return new APIAddTeacherToSchool
			{
				SchoolID = schoolId,
				UserID = invitation.UserId,
				Relationship = invitation.VoucherType,
				RelationshipVia = invitation.Voucher,
				RelationshipViaStr = invitation.MobileNumber,
				RemarkName = invitation.Name
			};
		}
	}
}
