/*
 * Lets the user choose existing conversations as recipients from a multi-select list that can be
 * filtered. OnCreate reads the home-page items, keeps only one-to-one and group-chat entries, and
 * wraps each as a Conversation row. OnCreateView loads those rows into the adapter and attaches it
 * to the recycler. Taps flip each row's IsSelected flag, and Recipients turns the flagged rows
 * into recipient models. Search text is applied through the adapter's filter after a 300 ms delay.
 */
using Android.Views;
using Android.Support.V7.Widget;
using DavideSteduto.FlexibleAdapter;
using System.Collections.Generic;
using System.Linq;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using DavideSteduto.FlexibleAdapter.Common;
using static DavideSteduto.FlexibleAdapter.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using Bellanex.Client.AndroidClient.Models;
using Bellanex.ChatClient.VM;

namespace Bellanex.Client.AndroidClient.Fragments
{
    public class SelectConversations : Android.Support.V4.App.Fragment, IOnItemClickListener, SearchView.IOnQueryTextListener
    {
        private FlexibleAdapter adapter;

        private List<Conversation> data;

        public RecyclerView ConversationsRecycler { get; private set; }

        /// <summary>
        /// Every adapter item must be a Conversation, because the query casts each one. The
        /// recipient keeps the conversation's own type, so users and group chats can appear in the
        /// same result.
        /// </summary>
        public IEnumerable<Models.Recipient> Recipients =>
            from Conversation x in adapter.CurrentItems
            where x.IsSelected
            select new Models.Recipient { Id = x.Id, Type = x.Type, Name = x.Name, IsAdmin = false };

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The type is stored as an int, so each enum value is cast before comparing; other
            // home-page entry types are left out.
            data = Main.Client.MyHomePage.GetHomePageItems().Where(x => x.Type == (int)Bellanex.Interfaces.UidType.User || x.Type == (int)Bellanex.Interfaces.UidType.GroupChat).Select(
                x => new Conversation(x, true)).ToList();

            adapter = new FlexibleAdapter(null, this)
            {
                Mode = SelectableAdapter.Mode.Multi
            };
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var root = inflater.Inflate(Resource.Layout.item_recipient_list, container, false);
            BindWidgets(root);

            // Loads the same Conversation instances each time, so IsSelected flags set earlier
            // survive when the view is recreated.
            this.adapter.UpdateDataSet(data, true);
            // A cache size of zero makes rows that scroll back into view be rebound, so their
            // selection state is drawn again.
            this.ConversationsRecycler.SetItemViewCacheSize(0);
            this.ConversationsRecycler.SetLayoutManager(new SmoothScrollLinearLayoutManager(Activity));
            this.ConversationsRecycler.SetAdapter(adapter);
            this.ConversationsRecycler.AddItemDecoration(new FlexibleItemDecoration(Activity).WithDefaultDivider());

            return root;
        }

        public bool OnItemClick(View view, int position)
        {
            if (adapter.GetItem(position) is Conversation item)
            {
                // Toggles the flag on the item rather than in adapter selection, then rebinds that
                // one row.
                item.IsSelected = !item.IsSelected;
                adapter.NotifyItemChanged(position);
            }
            return true;
        }

        private void BindWidgets(Android.Views.View view)
        {
            this.ConversationsRecycler = view.FindViewById<RecyclerView>(Resource.Id.recipient_list);
        }

        public bool OnQueryTextChange(string newText)
        {
            Java.Lang.String newFilter = new Java.Lang.String(newText);

            // The filter only changes when the text differs, which avoids restarting a pending
            // delayed filter for the same query.
            if (adapter.HasNewFilter(newFilter))
            {
                adapter.SetFilter(newFilter);
                adapter.FilterItems(300);
            }
            return true;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Submit reuses the change handler, so pressing search behaves like typing.
            return OnQueryTextChange(query);
        }
    }
}
