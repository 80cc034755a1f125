/*
 * Defines a section header for FlexibleAdapter lists that shows a single string in the
 * simple_header layout. The same text is used for equality, ToString and the fast-scroll bubble.
 */
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.ViewHolders;
using Java.Lang;
using Newtonsoft.Json;
using Bellanex.ChatClient.VM;
using DavideSteduto.FlexibleAdapter.Items;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    public class SimpleHeaderItem : AbstractHeaderItem {
        public SimpleHeaderItem(string text) {
            Text = text;
        }

        public string Text { get; }

        /// <summary>
        /// The cast is unchecked, so this item must be bound only to a SimpleHeaderViewHolder,
        /// which is what CreateViewHolder supplies.
        /// </summary>
        public override void BindViewHolder(FlexibleAdapter adapter,
            Java.Lang.Object viewHolder, int position, IList<Java.Lang.Object> payloads) {
            ((SimpleHeaderViewHolder) viewHolder).Content.Text = Text;
        }

        public override Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter) {
            return new SimpleHeaderViewHolder(view, adapter);
        }

        /// <summary>
        /// Headers with the same text compare equal.
        /// </summary>
        public override bool Equals(Java.Lang.Object obj) {
            if (obj is SimpleHeaderItem q) {
                return Text.Equals(q.Text);
            }
            return false;
        }

        public override int LayoutRes => Resource.Layout.simple_header;

        public override string ToString() {
            return Text;
        }

        /// <summary>
        /// The whole header text is returned for the scroll bubble, unlike TeacherItem, which
        /// returns one letter.
        /// </summary>
        public override string GetBubbleText(int position) {
            return Text;
        }
    }
}
