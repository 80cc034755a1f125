/*
 * Lists the members of one chat group under admin, pending and first-letter headers, with search
 * filtering. For group admins it adds a per-member menu to view, remove, promote or demote a
 * member. OnCreate looks the group up in the local cache by the id extra and records whether the
 * current user is an admin. OnStart, the swipe handler, member changes and the add-members result
 * all run Refresh off the UI thread. Refresh can first pull the member list from the server, then
 * builds items that share header objects from sectionHeaders, sorts them and posts them to the
 * adapter. isAdmin decides which click path OnItemClick takes, and it is cleared when the user
 * demotes themselves.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.View.Menu;
using Android.Support.V7.Widget;
using Android.Views;
using Binding;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.ChatClient;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Adapters;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Helpers;
using DavideSteduto.FlexibleAdapter.Items;
using NLog;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Label = "@string/app_name", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Name = "com.bellanex.android.GroupMembersActivity")]
    public class GroupMembers : AppCompatActivity, FlexibleAdapter.IOnItemClickListener, SearchView.IOnQueryTextListener
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Intent key for the group id. The same key is also used for the user id sent to UserInfo
        /// and for the group id sent to CreateGroup.
        /// </summary>
        public const string ExtraGroupId = "ID";
        generic_reloadable_table R;
        /// <summary>
        /// Request code sent with the add-members screen and matched again in OnActivityResult.
        /// </summary>
        public const int AddMembersCallback = 0;

        private FlexibleAdapter adapter;
        private SmoothScrollLinearLayoutManager manager;
        private ChatClient.VM.ChatGroupInfo group;
        private bool isAdmin;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.generic_reloadable_table);
            SupportActionBar.EnableNavigableActionBar(Resource.String.group_members);

            R = new generic_reloadable_table(this);

            // A missing extra becomes -1. If the cache has no group for the id, the error is
            // reported and setup stops here, so nothing after this line runs.
            if ((group = Main.Client.GetChatGroupInfoFromLocalCache(Intent.GetLongExtra(ExtraGroupId, -1))) == null)
            {
                this.ReportUnrecoverableError("Cannot lookup members of group: null.");
                return;
            }

            // Comparing with == true treats missing member info as not being an admin.
            isAdmin = Main.Client.GetGroupMemberInfo(group.GID, Main.Client.Uid)?.IsAdmin == true;

            adapter = new Implementations.FastScrollableAdapter(null, this);
            manager = new SmoothScrollLinearLayoutManager(this);

            R.ReloadableTable.SetItemViewCacheSize(0);
            R.ReloadableTable.SetLayoutManager(manager);
            R.ReloadableTable.SetAdapter(adapter);
            R.ReloadableTable.AddItemDecoration(new FlexibleItemDecoration(this).WithDefaultDivider(new Java.Lang.Integer(Resource.Layout.item_divider)));
            R.ReloadableRefresher.SetColorSchemeResources(Resource.Color.accent);

            adapter.SetFastScroller(R.fast_scroller);
            EmptyViewHelper.Create(adapter, R.empty_list);

            // Created here so it exists before any Refresh runs; OnStart follows OnCreate, and
            // Refresh writes into this dictionary.
            sectionHeaders = new Dictionary<char, AbstractHeaderItem>();

            // A swipe forces a server update of the member list, whereas OnStart only reads what
            // the client already holds.
            R.ReloadableRefresher.Refresh += delegate { Task.Run(() => { Refresh(true); }); };
        }

        /// <summary>
        /// Always returns false. Non-admins get no menu: tapping another member opens that member's
        /// profile unless the group restricts friending, and tapping oneself does nothing. Admins
        /// get a popup menu whose items act on the tapped member.
        /// </summary>
        public bool OnItemClick(View view, int position)
        {
            var i = adapter.GetItem(position);
            if (i is Bellanex.Client.AndroidClient.FlexibleAdapterItems.GroupMemberItem user)
            {
                var self = user.UserId == Main.Client.Uid;
                if (!isAdmin)
                {
                    if (!(self || group.IsFriendingRestricted))
                        ViewAccountDetails(user.UserId);

                    return false;
                }

                var menu = new PopupMenu(this, view);

                menu.MenuInflater.Inflate(Resource.Menu.generic_group_member, menu.Menu);

                // Admins cannot open their own profile or remove themselves from this menu, but
                // they can still change their own status, which demotes them.
                if (self)
                {
                    menu.Menu.FindItem(Resource.Id.group_members_view_profile).SetVisible(false);
                    menu.Menu.FindItem(Resource.Id.remove_from_group).SetVisible(false);
                }

                // The single status item toggles: for an admin member it demotes, and otherwise it
                // promotes, matching the !user.IsAdmin passed below.
                menu.Menu.FindItem(Resource.Id.change_group_member_status).SetTitle(user.IsAdmin ? Resource.String.demote_from_admin : Resource.String.promote_to_admin);

                menu.MenuItemClick += (sender, args) =>
                {
                    switch (args.Item.ItemId)
                    {
                        case Resource.Id.group_members_view_profile:
                            ViewAccountDetails(user.UserId);
                            break;

                        case Resource.Id.remove_from_group:
                            RemoveGroupMember(user.UserId);
                            break;

                        case Resource.Id.change_group_member_status:
                            PromoteGroupMember(user.UserId, !user.IsAdmin);
                            break;
                    }
                };

                if (menu.Menu.Size() != 0)
                {
                    // MenuPopupHelper is used so that the menu icons can be forced to show.
                    var popup = new MenuPopupHelper(this, (MenuBuilder)menu.Menu, view);
                    popup.SetForceShowIcon(true);
                    popup.Show();
                }
            }
            return false;
        }


        private void ViewAccountDetails(long id)
        {
            // UserInfo receives the user id under the ExtraGroupId key, whose value is "ID".
            StartActivity(new Intent(this, typeof(Client.AndroidClient.Activities.UserInfo)).PutExtra(ExtraGroupId, id));
        }

        protected override void OnStart()
        {
            base.OnStart();
            Task.Run(() => Refresh(false));
        }

        /// <summary>
        /// Runs on a worker thread. With fromRemote true, it first asks the client to update the
        /// member list from the server; a failure there is only logged, and the cached list is
        /// still shown. The spinner is turned on for calls that did not come from a swipe as well,
        /// and it is cleared once the adapter has the new data.
        /// </summary>
        private void Refresh(bool fromRemote = false)
        {
            RunOnUiThread(() => { if (!R.ReloadableRefresher.Refreshing) R.ReloadableRefresher.Refreshing = true; });

            if (fromRemote)
            {
                try
                {
                    Main.Client.ForceUpdateChatMemberList(group.GID);
                }
                catch (System.Exception e)
                {
                    Logger?.Error(e);
                }
            }
            // Matches names made of a 1, two digits, four asterisks, four more digits, a space,
            // and three characters in parentheses. Non-admin members with such names are treated
            // as not yet activated.
            var numberRE = new Regex (@"^1[0-9]{2}\*{4}[0-9]{4} \(.{3}\)$");
            var members = Main.Client
                .GetGroupMembersInfo(group.GID)
                .Select(x =>
                {
                    var m = new GroupMemberItem(x);
                    // Refresh can run on several worker threads at once (from start, swipe and
                    // member changes), so the shared dictionary is locked. Headers are kept across
                    // refreshes, so each key always maps to one header instance.
                    lock (sectionHeaders)
                    if (m.IsAdmin)
                    {
                        if (!sectionHeaders.TryGetValue('@', out AbstractHeaderItem header))
                        {
                            header = new SimpleHeaderItem(GetString(Resource.String.admin));
                            sectionHeaders.Add('@', header);
                        }

                        m.Header = header;
                    } 
                    else if (!string.IsNullOrEmpty(m.Name) && numberRE.IsMatch(m.Name))
                    {
                        m.AccountActivated = false;
                        if (!sectionHeaders.TryGetValue('_', out AbstractHeaderItem header))
                        {
                            header = new SimpleHeaderItem(GetString(Resource.String.pending));
                            sectionHeaders.Add('_', header);
                        }
                        m.Header = header;
                    }
                    else if (m.PhoneticName?.Length > 0)
                    {
                        // For example, a phonetic name starting with Z creates a "Z" header the
                        // first time, and every later Z member reuses it.
                        char key = m.PhoneticName[0];
                        if (!sectionHeaders.TryGetValue(key, out AbstractHeaderItem header))
                        {
                            header = new SimpleHeaderItem(key.ToString());
                            sectionHeaders.Add(key, header);
                        }

                        m.Header = header;
                    }
                    return m;
                })
                .OrderByDescending(x => x.IsAdmin)
                .ThenByDescending(x => x.AccountActivated)
                .ThenBy(x => x.PhoneticName)
                .ToList();
            
            RunOnUiThread(() =>
            {
                adapter.UpdateDataSet(members, true);
                R.ReloadableRefresher.Refreshing = false;
            });
        }


        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.top_group_members, menu);
            var manager = (SearchManager)GetSystemService(SearchService);
            var searchItem = menu.FindItem(Resource.Id.menu_search);

            // If the menu item has no SearchView as its action view, the menu still shows, but
            // filtering is not wired up.
            if (searchItem?.ActionView is SearchView searchView)
            {
                searchView.InputType = (int)Android.Text.InputTypes.TextVariationFilter;
                searchView.ImeOptions = (int)Android.Views.InputMethods.ImeAction.Done | (int)Android.Views.InputMethods.ImeFlags.NoFullscreen;
                searchView.QueryHint = GetString(Resource.String.message_action_search);
                searchView.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));
                searchView.SetOnQueryTextListener(this);
            }

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;

                case Resource.Id.menu_group_members_add:
                    // Opens CreateGroup in add-only mode for this group. A successful result
                    // reloads the list through OnActivityResult.
                    StartActivityForResult
                        (new Intent(this, typeof(CreateGroup))
                        .PutExtra(ExtraGroupId, group.GID)
                        .PutExtra("AddOnly", true),
                        AddMembersCallback);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        private void RemoveGroupMember(long id)
        {

            // The dialog is not cancelable, so the back button and taps outside it do not dismiss
            // it; only yes or no closes it.
            new Android.Support.V7.App.AlertDialog.Builder(this)
                .SetCancelable(false)
                .SetIcon(Resource.Drawable.ic_clear_black_24dp)
                .SetTitle(GetString(Resource.String.remove_member_desc, Main.Client.GetUserDisplayName(id, group.GID, false), group.OriginalName))
                .SetMessage(Resource.String.message_cannot_be_undone)
                .SetPositiveButton(Resource.String.yes, (sender, args) =>
                {
                    Task.Run(() =>
                    {
                        try
                        {
                            WebApis.ChatGroupRemoveUser(group.GID, id, Main.Client.Uid, Main.Client.SessionKey);

                            // Pulls the member list from the server after the removal succeeds,
                            // rather than using only the cached list.
                            Refresh(true);
                        }
                        catch (ChatClientException e)
                        {
                            RunOnUiThread(() => Snackbar.Make(R.ReloadableTable, e.Message, Snackbar.LengthLong).Show());
                        }
                        catch (System.Exception e)
                        {
                            Logger?.Error(e);
                            RunOnUiThread(() => Snackbar.Make(R.ReloadableTable, Resource.String.operation_failed, Snackbar.LengthLong).Show());
                        }
                    });
                }).SetNegativeButton(Resource.String.no, (sender, args) => { })
                .Show();
        }

        /// <summary>
        /// Passing true for promote promotes the member and false demotes them.
        /// </summary>
        private void PromoteGroupMember(long id, bool promote)
        {
            // The promote or demote call is awaited on a worker thread. After either one succeeds,
            // the list is rebuilt from the client's data without a server update.
            Task.Run(async () =>
            {
                try
                {
                    if (promote)
                    {
                        await Main.Client.PromoteGroupMember(group.GID, id);
                        RunOnUiThread(() => Snackbar.Make(R.ReloadableRefresher, GetString(Resource.String.member_promotion_notification, Main.Client.GetUserDisplayName(id, group.GID, false)), Snackbar.LengthLong).Show());
                    }
                    else
                    {
                        await Main.Client.DemoteGroupMember(group.GID, id);
                        RunOnUiThread(() => Snackbar.Make(R.ReloadableRefresher, Resource.String.member_demotion_notification, Snackbar.LengthLong).Show());

                        // Demoting yourself clears isAdmin, so the next click takes the non-admin
                        // path without reopening the screen.
                        if (id == Main.Client.Uid)
                            isAdmin = false;
                    }

                    Refresh();
                }
                catch (ChatClientException e)
                {
                    RunOnUiThread(() => Snackbar.Make(R.ReloadableTable, e.Message, Snackbar.LengthLong).Show());
                }
                catch (System.Exception e)
                {
                    Logger?.Error(e);
                    RunOnUiThread(() => Snackbar.Make(R.ReloadableTable, Resource.String.operation_failed, Snackbar.LengthLong).Show());
                }
            });
        }

        protected override void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			// Only a successful add triggers a reload; any other result leaves the list as it is.
			if (requestCode == AddMembersCallback && resultCode == Result.Ok) {
				Task.Run (() => { Refresh(); });
			}
		}

		/// <summary>
		/// Applies the text as a new filter, with a 300 ms delay, only when it differs from the
		/// current filter. A call that changes the filter turns pull-to-refresh off, and a call
		/// with no new text, such as submitting the current query, turns it back on.
		/// </summary>
		public bool OnQueryTextChange (string newText)
		{
			var query = new Java.Lang.String (newText);
			var hasNewText = adapter.HasNewFilter (query);

			if (hasNewText) {
				adapter.SetFilter (query);
				adapter.FilterItems (300);
			}

			R.ReloadableRefresher.Enabled = !hasNewText;

			return true;
		}

		public bool OnQueryTextSubmit (string query)
		{
			return OnQueryTextChange (query);
		}

        /// <summary>
        /// Section headers keyed by '@' for admins, '_' for pending members and the first phonetic
        /// character for everyone else; they last as long as the activity.
        /// </summary>
        private Dictionary<char, AbstractHeaderItem> sectionHeaders;
    }
}
