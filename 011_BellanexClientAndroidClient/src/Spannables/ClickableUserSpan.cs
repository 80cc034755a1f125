using Android.Content;
using Android.Text.Style;
using Android.Views;
using Bellanex.Client.AndroidClient.Activities;
using Bellanex.Interfaces;

namespace Bellanex.Client.AndroidClient.Spannables
{
	/// <summary>
	/// Opens the UserInfo screen for a user, optionally with the voucher that links the viewer to
	/// that user.
	/// </summary>
	internal class ClickableUserSpan : ClickableSpan
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="ClickableUserSpan"/> class.
		/// </summary>
		/// <param name="uid">The UID of the user.</param>
		public ClickableUserSpan(long uid)
		{
			UserId = uid;
			// Without a voucher, Voucher is -1 and VoucherType is null.
			Voucher = -1;
			VoucherType = null;
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="ClickableUserSpan"/> class.
		/// </summary>
		/// <param name="uid">The UID of the user.</param>
		/// <param name="voucher">The voucher to be included.</param>
		/// <param name="voucherType">The <see cref="UidType"/> of the specified voucher.</param>
		public ClickableUserSpan(long uid, long voucher, UidType voucherType)
		{
			UserId = uid;
			Voucher = voucher;
			VoucherType = voucherType;
		}

		/// <summary>
		/// Gets the UID of the user.
		/// </summary>
		public long UserId { get; }

		/// <summary>
		/// Gets the voucher of the view, if set.
		/// </summary>
		public long Voucher { get; }

		/// <summary>
		/// Gets the <see cref="UidType"/> of the specified voucher, if set.
		/// </summary>
		public UidType? VoucherType { get; }

		/// <inheritdoc />
		public override void OnClick(View widget)
		{
			var context = widget.Context;
			var intent = new Intent(context, typeof(UserInfo))
				.PutExtra("ID", UserId);

			// The voucher extras are added only when a type was given, so UserInfo can tell the
			// two constructors apart by whether "VoucherType" is present.
			if (VoucherType.HasValue)
				intent.PutExtra("Voucher", Voucher).PutExtra("VoucherType", (int)VoucherType.Value);
			context.StartActivity(intent);
		}
	}
}
