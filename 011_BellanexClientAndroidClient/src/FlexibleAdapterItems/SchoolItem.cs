/*
 * Sectionable list entry for a school, holding its id, display name, avatar and role. Like the
 * class entry, it precomputes an upper-case spaced pinyin name for the scroll bubble. Binding
 * shows a default picture and then the rounded avatar. Filtering matches the name or its pinyin.
 * Equality and the hash both use the school id alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Widget;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient;
using Bellanex.Models.Common;
using DavideSteduto.FlexibleAdapter;
using Android.Runtime;
using DavideSteduto.FlexibleAdapter.Items;
using FFImageLoading;
using FFImageLoading.Transformations;
using Java.Lang;
using Bellanex.Client.AndroidClient.ViewModels.Implementation;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    public sealed class SchoolItem : AbstractSectionableItem, IFilterable
    {
        public override int LayoutRes => Resource.Layout.item_generic;

        public string Avatar { get; }

        public long Id { get; }

        public string Name { get; }

        public string PhoneticName { get; }

        public UserRoleInSchool Role { get; }

        /// <summary>
        /// Passing null to the base attaches no header. Role is stored but not read by any member
        /// shown here.
        /// </summary>
        public SchoolItem(School school, bool selectable) : base(null)
        {
            Avatar        = school.Avatar;
            Id            = school.SchooldID;
            Name          = school.DisplayName;
            Role          = school.Roles;
            // A null or empty display name leaves PhoneticName null, which makes GetBubbleText
            // return "-".
            if (!string.IsNullOrEmpty(Name))
            {
                PhoneticName = TinyPinyin.PinyinConverter.ToStandardPinyin(Name, " ").ToUpperInvariant();
            }
            Selectable = selectable;
        }

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            if (!(viewHolder is GenericItemHolder holder))
            {
                return;
            }

            holder.Name.Text = Name;
            holder.Checkbox.Visibility = Selectable ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;

            // The default contact picture replaces whatever the recycled row showed before the
            // avatar, if there is one, finishes loading.
            holder.Icon.SetImageResource(Resource.Drawable.contact_picture);

            if (!string.IsNullOrEmpty(Avatar))
            {
                ImageService.Instance.LoadUrl(Avatar).Transform(new CornersTransformation(10, global::FFImageLoading.Transformations.CornerTransformType.AllRounded)).DownSample(holder.Icon.Width).Into(holder.Icon);
            }
        }

        public override Object CreateViewHolder(global::Android.Views.View view, FlexibleAdapter adapter) => new GenericItemHolder(view, adapter);

        /// <summary>
        /// Only the id is compared, so a renamed school is still the same item.
        /// </summary>
        public override bool Equals(Object obj) => obj is SchoolItem item && Id == item.Id;

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Name;

        /// <summary>
        /// Returns the first character of the upper-case spelling, for example "S" for "SAN BAN".
        /// Without a spelling it returns "-".
        /// </summary>
        public override string GetBubbleText(int position) => PhoneticName?.Length > 0 ? PhoneticName[0].ToString(CultureInfo.InvariantCulture) : "-";

        public bool Filter(Object constraint)
        {
            if (!(constraint is Java.Lang.String text))
            {
                return false;
            }

            var key = text.ToString();

            // A null name never matches, which also keeps the pinyin conversion below from
            // receiving null.
            if (Name == null)
            {
                return false;
            }

            // Unlike PhoneticName, this spelling is built without separators, so a key can run
            // across syllables. Both comparisons ignore case.
            return Name.Contains(key, StringComparison.OrdinalIgnoreCase) || TinyPinyin.PinyinConverter.ToStandardPinyin(Name, "").Contains(key, StringComparison.OrdinalIgnoreCase);
        }
    }
}
