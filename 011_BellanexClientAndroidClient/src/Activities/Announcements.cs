/*
 * Lists the user's announcement group chats taken from the home page data and keeps the list
 * current. Refresh reads the nested home page items on a background task and pushes them to the
 * adapter on the UI thread. It runs when the activity is created, on pull-to-refresh, on home page
 * client events and after a long-press menu action. A tap opens the chat, and a long press offers
 * actions that change the home page entry and then reload.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Support.V7.App;
using Android.Support.V7.View.Menu;
using Android.Support.V7.Widget;
using System;
using System.Linq;
using System.Threading.Tasks;
using RENVILIN.AccessPoint.Models;
using AndroidDialogResult = Android.App.Result;
using Android.Graphics;
using DavideSteduto.FlexibleAdapter;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Utilities;
using DavideSteduto.FlexibleAdapter.Common;
using Bellanex.Launcher;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;

using Binding;

namespace Bellanex.Client.AndroidClient.Activities
{
	[Activity (Name = "com.bellanex.android.AnnouncementsActivity",
		       Label = "@string/app_name",
		       ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class Announcements: AppCompatActivity, FlexibleAdapter.IOnItemClickListener, FlexibleAdapter.IOnItemLongClickListener
	{
		private generic_reloadable_table R;

		private FlexibleAdapter adapter;
		private SmoothScrollLinearLayoutManager layoutManager;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.generic_reloadable_table);
			SupportActionBar.EnableNavigableActionBar (Resource.String.title_announcement);

			Sentry.SentrySdk.AddBreadcrumb ("Announcements activity created.");

			R = new generic_reloadable_table (this);
			adapter = new FlexibleAdapter (null, this);

			// A cache size of zero keeps no off-screen rows in reserve, so rows scrolled back into
			// view are bound again from current data.
			R.ReloadableTable.SetItemViewCacheSize (0);

			layoutManager = new SmoothScrollLinearLayoutManager (this);
			R.ReloadableTable.SetLayoutManager (layoutManager);

			R.ReloadableTable.SetAdapter (adapter);

			R.ReloadableTable.AddItemDecoration (new FlexibleItemDecoration (this)
			                                          .WithDefaultDivider (Array.Empty<Java.Lang.Integer> ()));

			R.ReloadableRefresher.SetColorSchemeResources (Resource.Color.colorAccent);
			R.ReloadableRefresher.Refresh += (sender, e) => Task.Run (Refresh);

			// This subscription is paired with the one removed in OnDestroy, so the client does
			// not keep calling back into a destroyed activity.
			Main.Client.NewEvent += OnClientUpdated;

			Task.Run (Refresh);
		}

		protected override void OnDestroy()
		{
			Main.Client.NewEvent -= OnClientUpdated;

			Sentry.SentrySdk.AddBreadcrumb ("Announcements activity destroyed.");

			base.OnDestroy ();
		}

		void OnClientUpdated (ViewModelClient client, ViewModelEventType eventType, object arg)
		{
			// Only home page item events affect this list; every other event type is ignored.
			if (eventType == ViewModelEventType.HomePageItem)
				Task.Run (Refresh);
		}

		void Refresh ()
		{
			// Each nested entry of the announcement list type is wrapped in a HomeItem row.
			var groups = Main.Client.MyHomePage.GetNestedItems (HomeItemType.YaoqunzhihuiList)
				          			 	   .Select (x => new HomeItem (x))
				         			       .ToList ();

			RunOnUiThread (() => {
				adapter.UpdateDataSet (groups, true);
				// Clearing the spinner here ends both the pull-to-refresh and the programmatic
				// refreshes.
				R.ReloadableRefresher.Refreshing = false;
			});
		}

		public bool OnItemClick (Android.Views.View view, int position)
		{
			if (adapter.GetItem (position) is HomeItem item) {
				StartActivity (new Intent (this, typeof (Chat))
				               .PutExtra ("ID", item.Id)
				               .PutExtra ("Type", (int)UidType.GroupChat));
			}

			return false;
		}

		public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home) {
				OnBackPressed ();
				return true;
			}
			return base.OnOptionsItemSelected (item);
		}

		public void OnItemLongClick (int position)
		{
			var item = adapter.GetItem (position);
			if (!(item is HomeItem)) {
				return;
			}
			var hitem = item as HomeItem;

			// The anchor is the row view currently laid out at that position, looked up through
			// the layout manager.
			var view = layoutManager.FindViewByPosition (position);
			var popupMenu = new PopupMenu (this, view);

			popupMenu.MenuInflater.Inflate (Resource.Menu.menu_chatlist_item, popupMenu.Menu);
			if (hitem.Score == 0) // What's the point in clearing conceal priority?
				popupMenu.Menu.FindItem (Resource.Id.deconceal).SetVisible (false);

			popupMenu.MenuItemClick += (_, args) => {
				switch (args.Item.ItemId) {
				// Clear priority for concealed chat
				case Resource.Id.deconceal:
					// Both menu actions change the home page on the client, then reload this list
					// to show the change.
					Main.Client.MyHomePage.ClearHomePageItemScore (hitem.Id, hitem.Type);
					Task.Run (Refresh);
					break;

				case Resource.Id.clear_chat:
					Main.Client.MyHomePage.DeleteHomePageItem (hitem.Id, (int) hitem.Type);
					Task.Run (Refresh);
					break;
				}
			};
			// Nothing is shown when the inflated menu has no items.
			if (popupMenu.Menu.Size () == 0)
				return;

			var popup = new MenuPopupHelper (this, (MenuBuilder) popupMenu.Menu, view);
			// MenuPopupHelper is used instead of popupMenu.Show so that the menu item icons are
			// forced to display.
			popup.SetForceShowIcon (true);
			popup.Show ();
		}
	}
}
