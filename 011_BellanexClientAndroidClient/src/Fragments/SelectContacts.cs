/*
 * Lists the user's available contacts in a multi-select list that can be filtered, and exposes the
 * checked ones as recipients. Contacts are fetched once in OnCreate. OnCreateView wraps them as
 * UserItem rows and attaches the adapter to the recycler. Each tap flips the IsSelected flag on
 * the tapped item, and Recipients later reads those flags. Search text is passed to the adapter as
 * a Java string filter, which is applied after a 300 ms delay.
 */
using Android.Views;
using Android.Support.V7.Widget;
using DavideSteduto.FlexibleAdapter;
using System.Collections.Generic;
using Bellanex.ChatClient.VM;
using System.Linq;
using Android.Support.Graphics.Drawable;

using static DavideSteduto.FlexibleAdapter.FlexibleAdapter;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Items;
using Bellanex.Client.AndroidClient.Models;
using Bellanex.Interfaces;
using AccessPoint.API.Models;

namespace Bellanex.Client.AndroidClient.Fragments
{
    /// <summary>
    /// Acts as the adapter's item-click listener and as the search view's query listener.
    /// </summary>
    public class SelectContacts : Android.Support.V4.App.Fragment, IOnItemClickListener, SearchView.IOnQueryTextListener
    {
        private FlexibleAdapter adapter;

        private List<UserInfo> data;

        public RecyclerView RecipientsRecycler { get; private set; }

        /// <summary>
        /// Every adapter item must be a UserItem, because the query casts each one. Each selected
        /// contact becomes a plain user recipient linked through a contact relationship, never
        /// marked as an admin.
        /// </summary>
        public IEnumerable<Models.Recipient> Recipients =>
            from UserItem x in adapter.CurrentItems
            where x.IsSelected
            select new Models.Recipient { Avatar = x.Avatar, Id = x.Id, Name = x.Name, Type = UidType.User, VoucherType = APIRelationshipVia.Contact, IsAdmin = false };

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            data = Main.Client.GetAvailableContactsList();
            // The adapter starts with no items and registers this fragment as its listener; the
            // data is supplied later in OnCreateView.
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

            // Rebuilds the rows from the cached list each time the view is created, so a recreated
            // view starts from fresh items.
            adapter.UpdateDataSet(data.Select(x => new UserItem(x, true)).ToList(), true);

            // A cache size of zero sends off-screen rows straight to the recycled pool, so they
            // are rebound when they scroll back.
            this.RecipientsRecycler.SetItemViewCacheSize(0);
            this.RecipientsRecycler.SetLayoutManager(new SmoothScrollLinearLayoutManager(Activity));
            this.RecipientsRecycler.SetAdapter(adapter);
            this.RecipientsRecycler.AddItemDecoration(new FlexibleItemDecoration(Activity).WithDefaultDivider());

            return root;
        }

        public bool OnItemClick(View view, int position)
        {
            if (adapter.GetItem(position) is UserItem item)
            {
                // Selection lives on the item itself, not on the adapter. Recipients reads this
                // flag, and NotifyItemChanged rebinds the row to show the change.
                item.IsSelected = !item.IsSelected;
                adapter.NotifyItemChanged(position);
            }
            return true;
        }

        private void BindWidgets(Android.Views.View view)
        {
            this.RecipientsRecycler = view.FindViewById<RecyclerView>(Resource.Id.recipient_list);
        }

        public bool OnQueryTextChange(string newText)
        {
            Java.Lang.String newFilter = new Java.Lang.String(newText);

            // Skips refiltering when the text equals the current filter; otherwise the adapter
            // filters after a 300 ms delay.
            if (adapter.HasNewFilter(newFilter))
            {
                adapter.SetFilter(newFilter);
                adapter.FilterItems(300);
            }
            return true;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Submitting the query filters the same way typing does.
            return OnQueryTextChange(query);
        }
    }
}
