using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using AppHelpers = Bellanex.Client.AndroidClient.Utilities.AppHelpers;
using Bellanex.ChatClient.VM;
using Java.Lang;
using System;
using System.Collections.Generic;
using UIHelpers = Bellanex.Client.AndroidClient.Utilities.UIHelpers;
using FlexibleAdapter = DavideSteduto.FlexibleAdapter.FlexibleAdapter;
using Generic = DavideSteduto.FlexibleAdapter.Items.AbstractSectionableItem;
using Object = Java.Lang.Object;
using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using FFImageLoading.Args;
using FFImageLoading.Views;
using System.Globalization;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// List entry for one contact; selectable entries show a checkbox, and filtering matches the
    /// display name or its uppercase pinyin.
    /// </summary>
    public sealed class UserItem : Generic, DavideSteduto.FlexibleAdapter.Items.IFilterable
    {
        /// <summary>
        /// Gets the user's unique identifier.
        /// </summary>
        public long Id { get; }

        /// <summary>
        /// Gets the display name of this instance.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets this user's phonetic display name.
        /// </summary>
        public string PhoneticName { get; }

        /// <summary>
        /// Gets the URI of this user's profile picture.
        /// </summary>
        public string Avatar { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public new bool IsSelected { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserItem"/> class.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="selectable">if set to <c>true</c> [selectable].</param>
        public UserItem(UserInfo user, bool selectable) : base((Object)null)
        {
            Id = user.Uid;
            // The name comes from the client's display-name lookup by uid, not from the passed
            // user object, unlike the API constructor.
            Name = Main.Client.GetUserDisplayName(user.Uid);
            // Pinyin is uppercased so the bubble letter is a capital; an empty or null name gives
            // an empty phonetic name instead of calling the converter.
            PhoneticName = !string.IsNullOrEmpty(Name) ? TinyPinyin.PinyinConverter.ToStandardPinyin(Name, " ").ToUpperInvariant() : string.Empty;
            Avatar = user.AvatarUri;
            Selectable = selectable;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserItem"/> class.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="selectable">if set to <c>true</c> [selectable].</param>
        public UserItem(global::AccessPoint.API.Models.APIUserInfo user, bool selectable) : base((Object)null)
        {
            Id = user.Uid;
            Name = user.DisplayName;
            PhoneticName = !string.IsNullOrEmpty(Name) ? TinyPinyin.PinyinConverter.ToStandardPinyin(Name, " ").ToUpperInvariant() : string.Empty;
            Avatar = user.AvatarUri;
            Selectable = selectable;
        }

        public override int LayoutRes => Resource.Layout.list_contact;

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            if (!(viewHolder is GenericItemHolder holder))
            {
                return;
            }
            // The placeholder is set first on every bind so a recycled holder never keeps the
            // previous contact's picture when this one has no avatar.
            holder.Icon.SetImageDrawable(UIHelpers.TintVectorDrawable(holder.Icon.Context, Resource.Drawable.ic_person_black_24dp, Resource.Color.colorAccent));
            if (!string.IsNullOrEmpty(Avatar))
            {
                ImageService.Instance.LoadUrl(Avatar)
                    .Transform(new CornersTransformation(10.0, CornerTransformType.AllRounded))
                    .DownSample(width: holder.Icon.Width)
                    .Into(holder.Icon);
            }
            holder.Name.Text = Name;
            // Gone rather than Invisible so non-selectable rows take no space for the checkbox.
            holder.Checkbox.Visibility = Selectable ? ViewStates.Visible : ViewStates.Gone;
            holder.Checkbox.Checked = IsSelected;
        }

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter)
        {
            return new GenericItemHolder(view, adapter);
        }

        public override bool Equals(Object obj)
        {
            // Equality also compares name and avatar, while the hash uses only Id; equal items
            // still share a hash, so the pair stays consistent.
            return obj is UserItem other && Id == other.Id && Name == other.Name && Avatar == other.Avatar ;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

        public override string GetBubbleText(int position)
        {
            // The fast-scroll bubble shows the first pinyin letter, for example "ZHANG SAN" gives
            // "Z"; entries with no name show "-".
            return !string.IsNullOrEmpty(PhoneticName) ? PhoneticName[0].ToString(CultureInfo.InvariantCulture) : "-";
        }

        public bool Filter(Object constraint)
        {
            // Only Java strings are accepted as constraints; anything else, including null,
            // filters the entry out.
            if (!(constraint is Java.Lang.String))
            {
                return false;
            }
            var query = constraint.ToString();
            // Matching is case-insensitive substring on either field, so "zh" finds a name whose
            // pinyin starts with "ZH".
            return Name?.Contains(query, System.StringComparison.OrdinalIgnoreCase) is true || PhoneticName?.Contains(query, System.StringComparison.OrdinalIgnoreCase) is true;
        }
    }
}
