/*
 * Represents one file found by a search as a sectionable FlexibleAdapter item. It keeps the
 * message id, plus the file's name and URL copied from the UserFile at construction. Binding
 * reuses the item_extra layout through ExtraItemViewHolder and shows a tinted file icon and the
 * name. Equality compares name and URL, and Filter matches the search text against the name only.
 */
using System;
using Android.Support.Constraints;
using Android.Views;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using ZhangHai.MaterialProgressBar;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.ChatClient.VM;
using Java.Lang;
using Binding;
using Android.Graphics.Drawables;
using System.Net.Http;
using System.Collections.Generic;
using Android.Graphics;
using Bumptech.Glide;
using Bumptech.Glide.Load.Resource.Bitmap;
using Android.Support.V7.Widget;
using VannikTech.Emojis;
using AccessPoint.API.V1.Models;
using Bellanex.Models.Common;
using Bellanex.Interfaces;
using Newtonsoft.Json;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems {
    public class SearchResultFile : AbstractSectionableItem, IFilterable {
        /// <summary>
        /// Builds an item with no header section; the overload below places it under the given
        /// header.
        /// </summary>
        public SearchResultFile(long messageId, UserFile file) : base(null) {
            MessageId = messageId;
            Name = file.Name;
            URL = file.Url;
        }

        public SearchResultFile(long messageId, UserFile file, AbstractHeaderItem header) : base(header) {
            MessageId = messageId;
            Name = file.Name;
            URL = file.Url;
        }

        public long MessageId { get; }

        public string Name { get; }

        public string URL { get; }

        public override int LayoutRes => Resource.Layout.item_extra;

        public override void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object viewHolder, int position, IList<Java.Lang.Object> payloads) {
            var holder = (ExtraItemViewHolder)viewHolder;
            holder.R.ExtraItemIcon.SetImageDrawable(holder.R.ExtraItemIcon.Context.TintVectorDrawable(Resource.Drawable.ic_file_black_24dp, Resource.Color.accentColor));
            holder.R.ExtraItemTitle.Text = Name;
        }

        public override Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter) {
            return new ExtraItemViewHolder(view, adapter);
        }

        /// <summary>
        /// Two results are equal when their name and URL match, whatever their MessageId, so the
        /// same file reached through two messages compares equal.
        /// </summary>
        public override bool Equals(Java.Lang.Object obj) {
            if (obj is SearchResultFile other) {
                return Name.Equals(other.Name) && URL.Equals(other.URL);
            }

            return false;
        }

        /// <summary>
        /// A constraint that is not a Java string rejects every item. Otherwise the name must
        /// contain the keyword, ignoring case, so "rep" matches "Report.pdf".
        /// </summary>
        public bool Filter(Java.Lang.Object constraint) {
            if (!(constraint is Java.Lang.String constraintString)) {
                return false;
            }
            var constraintKeyword = constraintString.ToString();

            return Name.Contains(constraintKeyword, System.StringComparison.OrdinalIgnoreCase);
        }

    }
}
