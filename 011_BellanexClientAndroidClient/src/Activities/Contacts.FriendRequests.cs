/*
 * Shows the signed-in user's incoming friend requests in a pull-to-refresh list, and lets the user
 * accept a request or open the sender's profile. OnCreate wires up the list, the adapter and the
 * swipe handler. OnStart and each swipe run Refresh on a worker thread, which fetches the requests
 * from Main.Client and passes them back to the UI thread for the adapter. Clicks arrive through
 * OnItemClick, which either accepts a request through WebApis on a worker thread or opens a
 * profile screen, depending on the request's status.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Binding;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.ChatClient;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using Bellanex.Client.AndroidClient.Utilities;
using NLog;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Label = "@string/app_name", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Name = "com.bellanex.android.FriendRequestsActivity")]
    public class FriendRequests : AppCompatActivity, FlexibleAdapter.IOnItemClickListener
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        generic_reloadable_table R;
        private FlexibleAdapter adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.generic_reloadable_table);
            SupportActionBar.EnableNavigableActionBar(Resource.String.title_activity_friend_requests);

            R = new generic_reloadable_table (this);

            // The adapter starts with no items, and Refresh fills it; passing this registers the
            // activity as the listener that receives OnItemClick.
            adapter = new FlexibleAdapter(null, this);

            // No offscreen row views are kept, so every row that comes back into view is bound
            // afresh from its item.
            R.ReloadableTable.SetItemViewCacheSize(0);
            R.ReloadableTable.SetLayoutManager(new SmoothScrollLinearLayoutManager(this));
            R.ReloadableTable.SetAdapter(adapter);
            R.ReloadableTable.AddItemDecoration(new FlexibleItemDecoration(this).WithDefaultDivider());
            R.ReloadableRefresher.SetColorSchemeResources(Android.Resource.Color.HoloGreenLight);
            // The swipe handler runs on the UI thread, so the network-bound Refresh is moved to a
            // worker thread, and Refresh itself stops the spinner when it finishes.
            R.ReloadableRefresher.Refresh += delegate { Task.Run(Refresh); };
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Runs on every start, so the list is reloaded each time the screen returns to the
            // foreground, not only when it is first created.
            Task.Run(Refresh);
        }

        /// <summary>
        /// Called off the UI thread. It asks the client for the request count, then asks for that
        /// many requests starting at position 0, wraps each one in a list item, and swaps the
        /// adapter's data on the UI thread. If the list call returns null, the Select is skipped
        /// and null is passed on. Any failure is logged, the spinner is stopped and a generic
        /// failure message is shown.
        /// </summary>
        private void Refresh()
        {
            try
            {
                var requests = Main.Client
                    .GetAddFriendsRequestList(Main.Client.GetAddFriendsRequestListCount(), 0)
                    ?.Select(x => new Bellanex.Client.AndroidClient.FlexibleAdapterItems.FriendRequest(x))
                    .ToList();

                RunOnUiThread(() =>
                {
                    adapter.UpdateDataSet(requests, true);
                    R.ReloadableRefresher.Refreshing = false;
                });
            }
            catch (Exception e)
            {
                Logger?.Error(e);
                RunOnUiThread(() =>
                {
                    R.ReloadableRefresher.Refreshing = false;
                    Snackbar.Make(R.ReloadableRefresher, Resource.String.operation_failed, Snackbar.LengthLong).Show();
                });
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.top_friend_requests, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // The action bar's up arrow behaves the same as the back button.
                    OnBackPressed();
                    return true;

                case Resource.Id.menu_search_directory:
                    StartActivity(new Intent(this, typeof(SearchDirectory)));
                    // Finishing here means that leaving the directory screen does not return to
                    // this list.
                    Finish();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Returns true for every click. A click whose view is a button accepts the request. A
        /// click anywhere else opens the sender: the full profile for an accepted request, a
        /// preview carrying the request details for a pending one, and nothing for any other
        /// status.
        /// </summary>
        public bool OnItemClick(View view, int position)
        {
            var i = adapter.GetItem(position);
            var request = i as Bellanex.Client.AndroidClient.FlexibleAdapterItems.FriendRequest;
            if (request == null)
                return true;

            // Marking the request accepted only after the call succeeds means a failed accept
            // leaves its button enabled for another try. The row is rebound from the request, so
            // the state stays with it when rows are recycled.
            if (view is Android.Support.V7.Widget.AppCompatButton)
                Task.Run(() =>
                {
                    try
                    {
                        WebApis.AgreeAddContact(request.SenderId, request.Id, Main.Client.Uid, Main.Client.SessionKey);

                        RunOnUiThread(() =>
                        {
                            request.Status = ChatClient.VM.AddFriendsRequestStatus.Accepted;
                            adapter.UpdateItem(request, null);
                        });
                    }
                    catch (ChatClientException e)
                    {
                        RunOnUiThread(() => Snackbar.Make(R.ReloadableRefresher, e.Message, Snackbar.LengthLong).Show());
                    }
                    catch (Exception e)
                    {
                        Logger?.Error(e);
                        RunOnUiThread(() => Snackbar.Make(R.ReloadableRefresher, Resource.String.operation_failed, Snackbar.LengthLong).Show());
                    }
                });
            else
            {
                if (request.Status == ChatClient.VM.AddFriendsRequestStatus.Accepted)
                    StartActivity(new Intent(this, typeof(Client.AndroidClient.Activities.UserInfo))
                        .PutExtra("ID", request.SenderId));
                else if (request.Status == ChatClient.VM.AddFriendsRequestStatus.Pending)
                    StartActivity(new Intent(this, typeof(PreviewUserInfo))
                        .PutExtra("UID", request.SenderId)
                        .PutExtra("RequestID", request.Id)
                        .PutExtra("RequestMessage", request.Message)
                        .PutExtra("Timestamp", string.Format("{0:yyyy-M-d HH:mm}", request.Timestamp)));
            }

            return true;
        }
    }
}
