/*
 * Keeps the contacts list in step with the client. OnStart, a pull to refresh, contact and name
 * events, and each newly added contact start Refresh on a worker thread. Refresh puts two fixed
 * entry rows first and the sorted contacts after them, then swaps the list in on the UI thread.
 * The fast scroller is tied to the adapter when the view is made.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Implementations;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Items;

namespace Bellanex.Client.AndroidClient.Fragments
{
    /// <summary>
    /// The dashboard's contacts: the friend requests and schools rows, then the contacts sorted by
    /// the pinyin of their names, with the fast scroller's letter bubble.
    /// </summary>
    public class DashboardContacts : Android.Support.V4.App.Fragment, FlexibleAdapter.IOnItemClickListener
    {
        /// <summary>
        /// These callback codes tell the two ExtraItem rows apart in OnItemClick; they only need to
        /// differ from each other.
        /// </summary>
        private const int FriendRequestsCallback = 1;
        private const int SchoolsCallback = 2;

        private Binding.generic_reloadable_table R;

        private FlexibleAdapter adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.table_fast_scrollable, container, false);
            // The fast scrollable layout is read through the generic table binding, so it must
            // carry the same view ids, including fast_scroller.
            R = new Binding.generic_reloadable_table(view);

            adapter = new FastScrollableAdapter(null, this);
            R.ReloadableTable.SetItemViewCacheSize(0);
            R.ReloadableTable.SetLayoutManager(new SmoothScrollLinearLayoutManager(Activity));
            R.ReloadableTable.SetAdapter(adapter);
            R.ReloadableTable.AddItemDecoration(new FlexibleItemDecoration(Activity).WithDefaultDivider());
            R.ReloadableRefresher.SetColorSchemeResources(Resource.Color.colorAccent);
            R.ReloadableRefresher.Refresh += (sender, e) => Task.Run(Refresh);
            adapter.SetFastScroller(R.fast_scroller);

            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Paired with the removals in OnDestroyView; adding one without the other would leave
            // a destroyed view reloading.
            Main.Client.NewEvent += OnClientEvent;
            Main.Client.NewContactAdded += OnNewContactAdded;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            Main.Client.NewEvent -= OnClientEvent;
            Main.Client.NewContactAdded -= OnNewContactAdded;
        }

        public override void OnStart()
        {
            base.OnStart();
            Task.Run(Refresh);
        }

        private void OnClientEvent(ViewModelClient client, ViewModelEventType type, object arg)
        {
            switch (type)
            {
                case ViewModelEventType.ContactUpdate:
                case ViewModelEventType.NameUpdate:
                    Task.Run(Refresh);
                    break;
            }
        }

        private void OnNewContactAdded(object sender, ContactUpdatedEventArgs e) => Task.Run(Refresh);

        private void Refresh()
        {
            // The two entry rows are added before the contacts and stay outside the sort, so they
            // always head the list.
            var items = new List<IFlexible>
            {
                new ExtraItem(Resource.Drawable.ic_action_social_person_add, Resource.Color.colorAccent,
                    GetString(Resource.String.title_activity_friend_requests), FriendRequestsCallback),
                new ExtraItem(Resource.Drawable.ic_school_142px, Resource.Color.colorAccent,
                    GetString(Resource.String.title_activity_schools), SchoolsCallback),
            };
            items.AddRange(Main.Client.GetContactsList()
                .Select(x => new UserItem(x, false))
                .OrderBy(x => x.PhoneticName, System.StringComparer.Ordinal));

            // Unlike the chats list, no empty view is toggled here, since the two entry rows keep
            // the list from ever being empty.
            Activity?.RunOnUiThread(() =>
            {
                adapter.UpdateDataSet(items, true);
                R.ReloadableRefresher.Refreshing = false;
            });
        }

        public bool OnItemClick(View view, int position)
        {
            switch (adapter.GetItem(position))
            {
                // Items are told apart by type and callback code; a row matching no case does
                // nothing.
                case ExtraItem extra when extra.CallbackCode == FriendRequestsCallback:
                    StartActivity(new Intent(Activity, typeof(Activities.FriendRequests)));
                    break;
                case ExtraItem extra when extra.CallbackCode == SchoolsCallback:
                    StartActivity(new Intent(Activity, typeof(Activities.Schools)));
                    break;
                case UserItem user:
                    StartActivity(new Intent(Activity, typeof(Activities.UserInfo))
                        .PutExtra(Activities.UserInfo.ExtraUserId, user.Id));
                    break;
            }

            // With false, the click never marks the row activated.
            return false;
        }
    }
}
