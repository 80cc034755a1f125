/*
 * Hosts the signed-in main screen as pages in a ViewPager that are kept in step with a bottom
 * navigation bar. OnCreate builds the four page objects once and adds the store page only while
 * the client reports the store as not Disabled. Later visibility changes insert or remove the
 * store at index 2, so the user's page is always last and its index is 2 or 3. Tab taps move the
 * pager, and pager swipes check the matching tab by page object. Each change rebuilds the options
 * menu, whose content depends on the page in view.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Bellanex.Client.AndroidClient.Fragments;
using Bellanex.Client.AndroidClient.Implementations;
using Bellanex.Interfaces;

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// The main screen after login: the conversations, the contacts, the store (while it is
    /// visible) and the user's own page in a bottom navigation. It is the first screen that runs
    /// signed in, so it starts the app's system event listeners.
    /// </summary>
    [Activity(Name = "com.bellanex.android.DashboardActivity", Label = "@string/app_name",
        ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
    public class Dashboard : AppCompatActivity
    {
        /// <summary>
        /// Page order: chats 0, contacts 1, store 2 when shown, and the user's page last.
        /// </summary>
        private BottomNavigationAdapter adapter;

        /// <summary>
        /// All four pages are created even when the store is hidden, so the store can be inserted
        /// later without building a new one.
        /// </summary>
        private DashboardChats chats;
        private DashboardContacts contacts;
        private DashboardStore store;
        private DashboardMe me;

        private ViewPager DashboardPager => FindViewById<ViewPager>(Resource.Id.DashboardPager);

        private BottomNavigationView DashboardNavigation => FindViewById<BottomNavigationView>(Resource.Id.DashboardNavigation);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.dashboard);

            ((Main)Application).StartEventListeners();

            chats = new DashboardChats();
            contacts = new DashboardContacts();
            store = new DashboardStore();
            me = new DashboardMe();

            // The store page sits between the contacts and the user's page while it is shown.
            adapter = new BottomNavigationAdapter(SupportFragmentManager, chats, contacts);
            // The client's store state is read once here; later changes arrive through
            // StoreVisibilityChanged.
            if (IsStoreVisible)
            {
                adapter.AddFragment(store);
            }
            adapter.AddFragment(me);
            DashboardPager.Adapter = adapter;
            // With at most four pages, a limit of 3 keeps every page loaded from any position.
            DashboardPager.OffscreenPageLimit = 3;
            DashboardNavigation.Menu.FindItem(Resource.Id.dashboard_nav_store).SetVisible(IsStoreVisible);

            DashboardNavigation.NavigationItemSelected += OnTabSelected;
            DashboardPager.PageSelected += OnTabScrolled;
            // Unsubscribed in OnDestroy so the client stops calling into a destroyed activity.
            Main.Client.StoreVisibilityChanged += OnStoreVisibilityChanged;
        }

        protected override void OnDestroy()
        {
            Main.Client.StoreVisibilityChanged -= OnStoreVisibilityChanged;
            base.OnDestroy();
        }

        /// <summary>
        /// Any state other than Disabled counts as visible, and it is read from the client on each
        /// access.
        /// </summary>
        private static bool IsStoreVisible => Main.Client.GetGlobalStoreVisibility() != StoreVisibility.Disabled;

        /// <summary>
        /// Chats, contacts and the user's page are always present, so a count of 4 means the store
        /// is in the pager.
        /// </summary>
        private bool IsStoreShown => adapter.Count == 4;

        private void OnStoreVisibilityChanged(object sender, EventArgs e)
        {
            // Adapter and menu changes are made on the UI thread.
            RunOnUiThread(() =>
            {
                if (IsStoreVisible && !IsStoreShown)
                {
                    // Example: pages [chats, contacts, me] become [chats, contacts, store, me],
                    // which moves the user's page from 2 to 3.
                    adapter.InsertFragment(2, store);
                }
                else if (!IsStoreVisible && IsStoreShown)
                {
                    // Index 2 holds the store whenever it is shown, so removing it brings the
                    // user's page back to 2.
                    adapter.RemoveFragment(2);
                }
                // The tab follows the pager's actual state after the change, not the client flag.
                DashboardNavigation.Menu.FindItem(Resource.Id.dashboard_nav_store).SetVisible(IsStoreShown);
                InvalidateOptionsMenu();
            });
        }

        private void OnTabSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            switch (e.Item.ItemId)
            {
                case Resource.Id.dashboard_nav_chats:
                    DashboardPager.CurrentItem = 0;
                    break;
                case Resource.Id.dashboard_nav_contacts:
                    DashboardPager.CurrentItem = 1;
                    break;
                case Resource.Id.dashboard_nav_store:
                    // This tab is visible only while the store is shown, and then index 2 is the
                    // store.
                    DashboardPager.CurrentItem = 2;
                    break;
                case Resource.Id.dashboard_nav_me:
                    // The user's page is always last, so its index follows the page count: 2
                    // without the store, 3 with it.
                    DashboardPager.CurrentItem = adapter.Count - 1;
                    break;
            }

            InvalidateOptionsMenu();
        }

        private void OnTabScrolled(object sender, ViewPager.PageSelectedEventArgs e)
        {
            // Matching by page object rather than index keeps the right tab checked whether or not
            // the store shifts the user's page.
            var page = adapter.GetItem(e.Position);
            var itemId = page == chats ? Resource.Id.dashboard_nav_chats
                : page == contacts ? Resource.Id.dashboard_nav_contacts
                : page == store ? Resource.Id.dashboard_nav_store
                : Resource.Id.dashboard_nav_me;
            DashboardNavigation.Menu.FindItem(itemId).SetChecked(true);

            // The options menu belongs to the page in view, so it is rebuilt with the page.
            InvalidateOptionsMenu();
        }

        /// <summary>
        /// Both tests are needed because, without the store, index 2 is the user's page.
        /// </summary>
        private bool IsStoreInView => IsStoreShown && DashboardPager.CurrentItem == 2;

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The conversations page offers a new group chat.
            if (DashboardPager.CurrentItem == 0)
            {
                MenuInflater.Inflate(Resource.Menu.dashboard_chats, menu);
                return true;
            }
            // Pages other than the conversations and the store get the base menu.
            if (!IsStoreInView)
            {
                return base.OnCreateOptionsMenu(menu);
            }

            MenuInflater.Inflate(Resource.Menu.dashboard_store, menu);
            // The store adds its own items after the shared store menu has been inflated.
            store.CreateOptionsMenu(menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (IsStoreInView)
            {
                // While the store is in view, every item goes to the store and its answer is
                // returned as-is.
                return store.ProcessOptionItem(item);
            }
            if (item.ItemId == Resource.Id.dashboard_menu_new_group)
            {
                StartActivity(new Intent(this, typeof(CreateGroup)));
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
