/*
 * Sectionable list entry for a school class, built from the class info returned by the API. The
 * constructor stores the ids, name and avatar and precomputes an upper-case pinyin spelling of the
 * name. That spelling feeds both the fast-scroll bubble letter and filtering. Binding shows a
 * tinted default class icon and replaces it with the rounded avatar when a URL is present.
 */
using System;
using System.Globalization;
using AccessPoint.API.Models;
using Android.Widget;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Client.AndroidClient.ViewModels.Implementation;
using Bellanex.Models.Common;
using DavideSteduto.FlexibleAdapter;
using Android.Runtime;
using DavideSteduto.FlexibleAdapter.Items;
using FFImageLoading;
using FFImageLoading.Transformations;
using Java.Lang;
using TinyPinyin;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    public sealed class SchoolClass : AbstractSectionableItem, IFilterable
    {
        public long Id { get; }

        public long SchoolId { get; }

        public long ChatId { get; }

        public string Name { get; }

        public string PhoneticName { get; }

        public string Avatar { get; }

        /// <summary>
        /// Passing null to the base gives the item no section header.
        /// </summary>
        public SchoolClass(APIRespClassInfo info, bool selectable) : base(null)
        {
            Id            = info.ClassID;
            ChatId        = info.GroupChatID;
            SchoolId      = info.School_ID;
            Name          = info.ClassName;
            Avatar        = info.AvatarUri;
            // A null or empty name leaves PhoneticName null, which GetBubbleText and Filter both
            // tolerate.
            if (!string.IsNullOrEmpty(Name))
            {
                // Syllables are separated by spaces and upper-cased, so the first character of the
                // spelling is upper case.
                PhoneticName = PinyinConverter.ToStandardPinyin(Name, " ").ToUpperInvariant();
            }
            Selectable = selectable;
        }
        
        public override int LayoutRes => Resource.Layout.item_generic;

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, System.Collections.Generic.IList<Object> payloads)
        {
            if (!(viewHolder is GenericItemHolder holder))
            {
                return;
            }

            // The tinted placeholder is set first, so a recycled row never keeps another class's
            // avatar while the URL loads or when there is none.
            holder.Icon.SetImageDrawable(UIHelpers.TintVectorDrawable(holder.Icon.Context, Resource.Drawable.avatar_default_class, Resource.Color.bellanex_green));

            if (!string.IsNullOrEmpty(Avatar))
            {
                // The avatar is loaded with corners rounded by 10 and downsampled to the icon's
                // current width.
                ImageService.Instance.LoadUrl(Avatar).Transform(new CornersTransformation(10, global::FFImageLoading.Transformations.CornerTransformType.AllRounded)).DownSample(holder.Icon.Width).Into(holder.Icon);
            }

            holder.Name.Text = Name;
            holder.Checkbox.Visibility = Selectable ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
        }

        public override Object CreateViewHolder(global::Android.Views.View view, FlexibleAdapter adapter) => new GenericItemHolder(view, adapter);

        /// <summary>
        /// Two classes are equal when both the class id and the school id match. Hashing Id alone
        /// stays consistent with that.
        /// </summary>
        public override bool Equals(Object obj) => obj is SchoolClass schoolClass && Id == schoolClass.Id && SchoolId == schoolClass.SchoolId;

        public override int GetHashCode() =>Id.GetHashCode();

        public override string ToString() => Name;

        /// <summary>
        /// Returns the first character of PhoneticName, so for example "SAN BAN" gives "S". A null
        /// or empty spelling gives "-".
        /// </summary>
        public override string GetBubbleText(int position) => PhoneticName?.Length > 0 ? PhoneticName[0].ToString(CultureInfo.InvariantCulture) : "-";

        public bool Filter(Java.Lang.Object constraint)
        {
            if (!(constraint is Java.Lang.String text))
            {
                return false;
            }

            var key = text.ToString();

            // Both tests are null-safe, so a null Name or PhoneticName just fails its half. This
            // spelling contains spaces, so a key must include them to match across syllables.
            return Name?.Contains(key, StringComparison.OrdinalIgnoreCase) == true || PhoneticName?.Contains(key, StringComparison.OrdinalIgnoreCase) == true;
        }
    }
}
