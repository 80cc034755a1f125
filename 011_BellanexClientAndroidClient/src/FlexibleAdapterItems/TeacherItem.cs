/*
 * Turns a school member record into a sectionable, filterable list row in the
 * member_response_list_item layout. The constructor derives display values once: a spaced mobile
 * number, an admin flag and an upper-case pinyin spelling of the name. Binding loads the avatar
 * with Glide over a tinted fallback, shows the phone number or a pending text, and hides the
 * timestamp. Filtering and the fast-scroll letter both rely on the pinyin form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AccessPoint.API.V1.Models;
using Android.Support.V7.Widget;
using Android.Views;
using Bumptech.Glide;
using Bumptech.Glide.Load.Resource.Bitmap;
using Bumptech.Glide.Request;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Models.Common;
using FFImageLoading;
using FFImageLoading.Transformations;
using Java.Lang;
using TinyPinyin;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems {
    public class TeacherItem : AbstractSectionableItem, IFilterable {
        public long UserId { get; }

        public string Name { get; }

        public string PhoneticName { get; }

        public string Avatar { get; }

        public string MobileNumber { get; }

        public bool IsAdmin { get; }

        public TeacherItem(APIUserInfoInSchool teacher) : base(null) {
            UserId = teacher.Uid;
            // Only 11-character numbers are reformatted. Inserting at 7 before 3 keeps the first
            // insert from shifting the second position: 13812345678 becomes 1381234 5678, then 138
            // 1234 5678. Any other length leaves MobileNumber null, which binding shows as
            // pending.
            if (teacher.MobileNum?.Length == 11) {
                MobileNumber = teacher.MobileNum.Insert(7, " ").Insert(3, " ");
            }

            Name = teacher.DisplayName;
            Avatar = teacher.AvatarUri;
            IsAdmin = teacher.UserRoleInSchool.HasFlag(UserRoleInSchool.Administrator);

            if (!string.IsNullOrEmpty(Name)) {
                // Space-separated, upper-cased pinyin syllables let Latin-letter searches match
                // Chinese names and give the bubble a capital letter.
                PhoneticName = PinyinConverter.ToStandardPinyin(Name, " ").ToUpperInvariant();
            }
        }

        public override int LayoutRes => Resource.Layout.member_response_list_item;

        public override void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object viewHolder,
            int position, IList<Java.Lang.Object> payloads) {
            if (!(viewHolder is MemberResponseHolder holder)) {
                return;
            }

            holder.DisplayName.Text = Name;
            var avatarFallback = holder.ProfileIcon.Context.TintVectorDrawable(Resource.Drawable.ic_account_circle_black_24dp, Resource.Color.secondaryColor);
            // If Glide throws while setting up the load, the tinted fallback is set directly
            // instead.
            try {
                Glide.With(holder.ProfileIcon)
                    .Load(Avatar)
                    .Transform(new CenterCrop(), new RoundedCorners(10))
                    .Placeholder(avatarFallback)
                    .Fallback(avatarFallback)
                    .Into(holder.ProfileIcon);
            }
            catch {
                holder.ProfileIcon.SetImageDrawable(avatarFallback);
            }

            if (string.IsNullOrEmpty(MobileNumber)) {
                holder.Status.SetText(Resource.String.user_profile_pending);                
            }
            else {
                holder.Status.Text = MobileNumber;
            }

            // The shared layout's timestamp is hidden for member rows.
            holder.Timestamp.Visibility = ViewStates.Gone;
        }

        public override Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter) {
            return new MemberResponseHolder(view, adapter);
        }

        /// <summary>
        /// Identity is the user id alone, so items whose names or numbers changed still compare
        /// equal.
        /// </summary>
        public override bool Equals(Java.Lang.Object obj) {
            if (obj is TeacherItem q) {
                return UserId.Equals(q.UserId);
            }

            return false;
        }

        public bool Filter(Java.Lang.Object constraint) {
            if (!(constraint is Java.Lang.String constraintString)) {
                return false;
            }
            
            var constraintKeyword = constraintString.ToString();

            // Here we decide which fields of the person will be involved in this filtering process
            return Name?.Contains(constraintKeyword, StringComparison.OrdinalIgnoreCase) == true
                || PhoneticName?.Contains(constraintKeyword, StringComparison.OrdinalIgnoreCase) == true;
        }

        // This method is to support sorted alphabet bubble in fast scroll
        public override string GetBubbleText(int position) {
            // For example, a pinyin name "ZHANG SAN" yields "Z", while a null or empty pinyin
            // yields "-".
            return PhoneticName?.Length > 0 ? PhoneticName[0].ToString(CultureInfo.InvariantCulture) : "-";
        }

        public override string ToString() {
            return Name;
        }
    }
}
