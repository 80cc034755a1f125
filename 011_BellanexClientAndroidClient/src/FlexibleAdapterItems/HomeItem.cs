/*
 * Turns a home page entry into a list row. The constructor copies the entry's fields once,
 * BindViewHolder draws them into an item_home row, and Filter matches the title for the list's
 * search. Equals compares every shown field, while GetHashCode uses Id alone. Two rows for the
 * same session that differ in badge or preview therefore share a hash but are not equal.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Binding;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Interfaces;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using DavideSteduto.FlexibleAdapter.ViewHolders;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// One conversation of the home page (MyHomePage): Id and Type name the session, Score is its
    /// unread count, shown as the badge, highlighted while IsScoreHighlight is set (a muted
    /// conversation's is not).
    /// </summary>
    public sealed class HomeItem : AbstractFlexibleItem, IFilterable
    {
        public long Id { get; }

        public HomeItemType Type { get; }

        public int Score { get; }

        public bool IsScoreHighlight { get; }

        public string Title { get; }

        public string Content { get; }

        public DateTime Time { get; }

        public HomeItem(HomePageItem item)
        {
            // TypedID keys the session; together with Type it picks the chat that DashboardChats
            // opens.
            Id = item.TypedID;
            // The cast keeps the numeric value, so a Type not named in HomeItemType still passes
            // through as a number.
            Type = (HomeItemType)item.Type;
            Score = item.Score;
            IsScoreHighlight = item.IsScoreHighlight;
            Title = item.Title;
            Content = item.Content;
            // UpdateTime is a UTC Windows file time, shown in local time.
            Time = DateTime.FromFileTimeUtc(item.UpdateTime).ToLocalTime();
        }

        public override int LayoutRes => Resource.Layout.item_home;

        public override void BindViewHolder(FlexibleAdapter adapter, Object viewHolder, int position, IList<Object> payloads)
        {
            // A holder of another type is left unbound instead of throwing.
            if (!(viewHolder is HomeItemHolder holder))
            {
                return;
            }

            // The session type of a home page item is its UidType (0 user, 1 group chat).
            UIHelpers.SetProfileInfo(Id, (UidType)Type, holder.R.home_icon);
            // An empty or null title falls back to the display name the client holds for Id.
            holder.R.home_title.Text = string.IsNullOrEmpty(Title) ? Main.Client.GetUserDisplayName(Id) : Title;
            holder.R.home_preview.Text = Content;
            // Today's entries show the clock time, such as 09:30; older ones show year, month and
            // day, with month and day unpadded.
            holder.R.home_time.Text = Time.Date == DateTime.Today ? Time.ToString("HH:mm") : Time.ToString("yyyy-M-d");
            // The badge caps at two digits: a Score of 150 shows 99+ and a Score of 7 shows 7,
            // formatted without the device culture.
            holder.R.home_badge.Text = Score > 99 ? "99+" : Score.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // A Score of zero or below hides the badge entirely.
            holder.R.home_badge.Visibility = Score > 0 ? ViewStates.Visible : ViewStates.Gone;
            holder.R.home_badge.SetBackgroundColor(holder.ItemView.Context.ColorFromResource(IsScoreHighlight ? Resource.Color.red : Resource.Color.disabled));
        }

        public override Object CreateViewHolder(View view, FlexibleAdapter adapter) => new HomeItemHolder(view, adapter);

        public override bool Equals(Object obj) => obj is HomeItem item && Id == item.Id && Type == item.Type && Score == item.Score && IsScoreHighlight == item.IsScoreHighlight
            && Time == item.Time && Title == item.Title && Content == item.Content;

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Title;

        public bool Filter(Object constraint)
        {
            // A constraint that is not a Java string, or a row with no title, never matches.
            if (!(constraint is Java.Lang.String text) || Title == null)
            {
                return false;
            }

            var key = text.ToString();
            // Matches the title itself or its pinyin spelled without separators, both ignoring
            // case, so typing a romanized syllable finds a title written in Chinese characters.
            return Title.Contains(key, StringComparison.OrdinalIgnoreCase) || TinyPinyin.PinyinConverter.ToStandardPinyin(Title, "").Contains(key, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Holder for the item_home row.
    /// </summary>
    internal class HomeItemHolder : FlexibleViewHolder
    {
        public item_home R { get; }

        public HomeItemHolder(View view, FlexibleAdapter adapter) : base(view, adapter)
        {
            R = new item_home(view);
        }
    }
}
