/*
 * Wraps a home page entry as a row of item_generic. Id, type and display name are copied once in
 * the constructor, so binding and filtering do no further lookup. IsSelected is the only state
 * that changes after construction, and the next bind shows it on the checkbox. Equality uses Id
 * and Type, and the hash uses Id alone.
 */
using System;
using System.Collections.Generic;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Interfaces;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// A one-to-one or group conversation of the home page offered as a recipient; it can be
    /// searched by name or pinyin.
    /// </summary>
    public sealed class Conversation : AbstractFlexibleItem, IFilterable
    {
        public override int LayoutRes => Resource.Layout.item_generic;

        public long Id { get; }

        public UidType Type { get; }

        public string Name { get; }

        public bool IsSelected { get; set; }

        public Conversation(HomePageItem item, bool selectable)
        {
            Id = item.TypedID;
            // The type of a home page item is the session's UidType.
            Type = (UidType)item.Type;
            // An empty or null title falls back to the client's display name for the id.
            Name = string.IsNullOrEmpty(item.Title) ? Main.Client.GetUserDisplayName(Id) : item.Title;
            Selectable = selectable;
        }

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            if (!(viewHolder is GenericItemHolder holder))
            {
                return;
            }

            UIHelpers.SetProfileInfo(Id, Type, holder.Icon, null);
            holder.Name.Text = Name;
            // Gone rather than Invisible, so rows that can't be selected leave no empty checkbox
            // space.
            holder.Checkbox.Visibility = Selectable ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            holder.Checkbox.Checked = IsSelected;
        }

        public override Object CreateViewHolder(Android.Views.View view, FlexibleAdapter adapter) => new GenericItemHolder(view, adapter);

        /// <summary>
        /// Two rows with the same id but different types are different conversations. Equal rows
        /// always share an Id, so hashing on Id alone stays consistent with this.
        /// </summary>
        public override bool Equals(Object obj) => obj is Conversation conversation && Id == conversation.Id && Type == conversation.Type;

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Name;

        public bool Filter(Object constraint)
        {
            // A constraint that is not a Java string, or a row without a name, never matches.
            if (!(constraint is Java.Lang.String text) || Name == null)
            {
                return false;
            }

            var key = text.ToString();
            // Both tests ignore case. For example, the key "ab" matches the name "AbC". The second
            // test checks the key against the pinyin form of the name, converted with an empty
            // separator.
            return Name.Contains(key, StringComparison.OrdinalIgnoreCase) || TinyPinyin.PinyinConverter.ToStandardPinyin(Name, "").Contains(key, StringComparison.OrdinalIgnoreCase);
        }
    }
}
