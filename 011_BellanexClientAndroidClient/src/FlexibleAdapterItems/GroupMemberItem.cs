/*
 * Turns a group member into a sectionable list row that can be searched and that shows a
 * fast-scroll letter. The constructor resolves the display name through Main.Client once and
 * derives PhoneticName from it with the pinyin converter, upper-cased. Binding hides the shared
 * holder's checkbox and fills the icon and name from the user and conversation ids. GetBubbleText
 * and Filter both read the names cached at construction, so a later rename is not seen until the
 * item is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Android.Views;
using Binding;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Utilities;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using DavideSteduto.FlexibleAdapter.ViewHolders;
using Java.Interop;
using TinyPinyin;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
	public class GroupMemberItem : AbstractSectionableItem, DavideSteduto.FlexibleAdapter.Items.IFilterable
	{
		public long UserId { get; }

		public long ConversationId { get; }

		public bool IsAdmin { get; }

		public bool AccountActivated { get; set; }

		public string Name { get; }

		public string PhoneticName { get; }

		public override int LayoutRes => Resource.Layout.item_generic;

		/// <summary>
		/// Passes a null header to the base class, so the item starts without a section.
		/// </summary>
		public GroupMemberItem(GroupMember member) : base(null)
		{
			this.UserId = member.Uid;
			this.ConversationId = member.Gid;
			this.IsAdmin = member.IsAdmin;
			// Defaults to true; nothing in this class reads it.
			this.AccountActivated = true;

			this.Name = Main.Client.GetUserDisplayName(UserId, ConversationId, false);
			// When the display name is null or empty, PhoneticName stays null. Bubble text then
			// falls back to "-", and filtering can match only on Name.
			if (string.IsNullOrEmpty(this.Name) == false)
            {
				this.PhoneticName = string.IsNullOrEmpty(Name) == false ?
					PinyinConverter.ToStandardPinyin(Name, " ").ToUpperInvariant() : string.Empty;
			}
		}

		public override void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object viewHolder, int position, IList<Java.Lang.Object> payloads)
		{
			if (!(viewHolder is GenericItemHolder holder)) return;
			holder.Checkbox.Visibility = ViewStates.Gone;
			// The name shown comes from the ids, not from the cached Name field.
			UIHelpers.SetProfileInfo(this.UserId, this.ConversationId, holder.Icon, holder.Name);
		}

		public override Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter)
		{
			return new GenericItemHolder(view, adapter);
		}

		public override bool Equals(Java.Lang.Object obj)
		{
			// IsAdmin is part of identity, so a member promoted or demoted is treated as a
			// different item.
			return obj is GroupMemberItem item
				&& item.UserId == this.UserId
				&& item.ConversationId == this.ConversationId
				&& item.IsAdmin == this.IsAdmin;
		}

		public override string ToString() => this.Name;

		public override string GetBubbleText(int position)
		{
			// For example, a PhoneticName of "ZHANG SAN" gives the bubble "Z".
			if (this.PhoneticName?.Length > 0)
			{
				return this.PhoneticName[0].ToString(CultureInfo.InvariantCulture);
			}
			return "-";
		}

		public bool Filter(Java.Lang.Object constraint)
		{
			// The adapter passes its filter as a Java string; any other constraint type, or null,
			// hides the row.
			if (!(constraint is Java.Lang.String text))
			{
				return false;
			}
			string actual = text.ToString();
			if (this.Name?.Contains(actual, StringComparison.OrdinalIgnoreCase) == true)
			{
				return true;
			}
			// Matching is ordinal and ignores case, so a query of "san" matches a PhoneticName of
			// "ZHANG SAN".
			return this.PhoneticName?.Contains(actual, StringComparison.OrdinalIgnoreCase) == true;
		}
	}
}
