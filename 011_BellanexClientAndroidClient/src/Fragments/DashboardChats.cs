/*
 * Keeps the conversation list in step with the client. OnStart, a pull to refresh, and any home
 * page, session or name event each start Refresh on a worker thread. Refresh reads the home page
 * and hands the rows to the UI thread. Client events are subscribed from OnActivityCreated to
 * OnDestroyView.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;

namespace Bellanex.Client.AndroidClient.Fragments
{
    /// <summary>
    /// The dashboard's conversation list: the home page items (MyHomePage), newest first. A
    /// conversation opens its chat; the announcements entry opens the announcements list.
    /// </summary>
    public class DashboardChats : Android.Support.V4.App.Fragment, FlexibleAdapter.IOnItemClickListener
    {
        private Binding.generic_reloadable_table R;

        private FlexibleAdapter adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.generic_reloadable_table, container, false);
            R = new Binding.generic_reloadable_table(view);

            // The adapter starts empty, and this fragment is its item click listener.
            adapter = new FlexibleAdapter(null, this);
            // With no view cache, rows scrolled back into view are rebound rather than reused as
            // they were.
            R.ReloadableTable.SetItemViewCacheSize(0);
            R.ReloadableTable.SetLayoutManager(new SmoothScrollLinearLayoutManager(Activity));
            R.ReloadableTable.SetAdapter(adapter);
            R.ReloadableTable.AddItemDecoration(new FlexibleItemDecoration(Activity).WithDefaultDivider());
            R.ReloadableRefresher.SetColorSchemeResources(Resource.Color.colorAccent);
            R.ReloadableRefresher.Refresh += (sender, e) => Task.Run(Refresh);

            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Undone in OnDestroyView, so a destroyed view receives no client events.
            Main.Client.NewEvent += OnClientEvent;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            Main.Client.NewEvent -= OnClientEvent;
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
                case ViewModelEventType.HomePageItem:
                case ViewModelEventType.SessionUpdate:
                case ViewModelEventType.NameUpdate:
                    Task.Run(Refresh);
                    break;
            }
        }

        private void Refresh()
        {
            // Built off the UI thread, since reading the home page goes through the client.
            var items = Main.Client.MyHomePage.GetHomePageItems().Select(x => new HomeItem(x)).ToList();

            // If the fragment is no longer attached, Activity is null and this result is dropped,
            // leaving the refresh spinner as it was.
            Activity?.RunOnUiThread(() =>
            {
                // The true flag asks the adapter to animate the change from the old rows to these.
                adapter.UpdateDataSet(items, true);
                R.empty_list.Visibility = items.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
                R.ReloadableRefresher.Refreshing = false;
            });
        }

        public bool OnItemClick(View view, int position)
        {
            if (adapter.GetItem(position) is HomeItem item)
            {
                // The announcements entry has no session to open, so it goes to the announcements
                // list instead of a chat.
                if (item.Type == HomeItemType.YaoqunzhihuiList)
                {
                    StartActivity(new Intent(Activity, typeof(Activities.Announcements)));
                }
                else
                {
                    StartActivity(new Intent(Activity, typeof(Activities.Chat))
                        .PutExtra(Activities.Chat.ExtraSessionId, item.Id)
                        .PutExtra(Activities.Chat.ExtraSessionType, (int)item.Type));
                }
            }

            // Returning false leaves the row's activated state unchanged.
            return false;
        }
    }
}
