/*
 * Shows a phone-book entry as a row with a person icon, a title, a formatted number and an
 * optional checkbox. BindViewHolder removes "+86" from Body and spaces the rest into 3-4-rest
 * groups. When Title is null or empty, the formatted number is used as the title. RichItemHolder
 * finds its four widgets by id and routes clicks on the row and the checkbox to itself. Equality
 * uses the title and the raw body together.
 */
using Android.Views;
using Android.Widget;
using Bellanex.Client.AndroidClient.Utilities;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using DavideSteduto.FlexibleAdapter.ViewHolders;
using System.Collections.Generic;

using static DavideSteduto.FlexibleAdapter.FlexibleAdapter;
using Android.Support.V7.Widget;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    internal sealed class PhoneBookContact : AbstractFlexibleItem
	{
		public string Title { get; }

		public string Body { get; }

		/// <summary>
		/// Selectable is set only here, and binding uses it to decide whether the checkbox shows.
		/// </summary>
		public PhoneBookContact(string title, string body, bool selectable = false)
		{
			this.Title = title;
			this.Body = body;
			this.Selectable = selectable;
		}

		public override int LayoutRes => Resource.Layout.item_phone_book;

		public override void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object viewHolder, int position, IList<Java.Lang.Object> payloads)
		{
            if (!(viewHolder is RichItemHolder holder)) return;

            // Replace strips every "+86" in the string, not only a leading one.
            var number = this.Body.Replace("+86", string.Empty);
            // Inserting at 7 before 3 keeps index 7 pointing into the original digits. For
            // example, "13812345678" becomes "1381234 5678" and then "138 1234 5678". A
            // 7-character number gets a trailing space, and anything shorter is shown unchanged.
            holder.Body.Text = number.Length >= 7 ? number.Insert(7, " ").Insert(3, " ") : number;
            if (string.IsNullOrEmpty(this.Title))
            {
                // Must run after the body text is set, because the fallback title is the already
                // formatted number.
                holder.Title.Text = holder.Body.Text;
            }
            else
            {
                holder.Title.Text = Title;
            }
            holder.Icon.SetImageDrawable(UIHelpers.TintVectorDrawable(holder.Icon.Context, Resource.Drawable.ic_person_black_24dp, Resource.Color.primary));
            // Gone rather than Invisible, so rows that cannot be selected do not keep checkbox
            // space.
            holder.CheckBox.Visibility = Selectable ? ViewStates.Visible : ViewStates.Gone;
		}

		public override Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter)
		{
			return new RichItemHolder(view, adapter);
		}

		public override bool Equals(Java.Lang.Object obj)
		{
			var item = obj as PhoneBookContact;
			// Both fields must match; the number is compared before formatting, so
			// "+8613812345678" and "13812345678" are different items.
			return item?.Title == Title && item?.Body == Body;
		}
	}

    /// <summary>
    /// Row holder for the item_phone_book layout. The widgets are looked up once per holder and
    /// reused on every bind.
    /// </summary>
    internal class RichItemHolder : FlexibleViewHolder
    {
        public AppCompatImageView Icon { get; }

        public AppCompatTextView Title { get; }

        public AppCompatTextView Body { get; }

        public AppCompatCheckBox CheckBox { get; }

        public RichItemHolder(View view, FlexibleAdapter adapter) : base(view, adapter)
        {
            this.Icon = view.FindViewById<AppCompatImageView>(Resource.Id.image_icon);
            this.Title = view.FindViewById<AppCompatTextView>(Resource.Id.text_title);
            this.Body = view.FindViewById<AppCompatTextView>(Resource.Id.text_body);
            this.CheckBox = view.FindViewById<AppCompatCheckBox>(Resource.Id.check_box);

            // The row and the checkbox both use this holder as their click listener, so a tap on
            // the checkbox reaches the same handler as a tap on the row.
            view.SetOnClickListener(this);
            view.SetOnLongClickListener(this);
            this.CheckBox.SetOnClickListener(this);
        }

        public RichItemHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter, stickyHeader)
        {
            this.Icon = view.FindViewById<AppCompatImageView>(Resource.Id.image_icon);
            this.Title = view.FindViewById<AppCompatTextView>(Resource.Id.text_title);
            this.Body = view.FindViewById<AppCompatTextView>(Resource.Id.text_body);
            this.CheckBox = view.FindViewById<AppCompatCheckBox>(Resource.Id.check_box);

            view.SetOnClickListener(this);
            view.SetOnLongClickListener(this);
            this.CheckBox.SetOnClickListener(this);
        }
    }
}
