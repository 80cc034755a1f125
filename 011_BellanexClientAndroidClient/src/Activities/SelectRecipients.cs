/*
 * Lets the user pick message recipients from a conversations tab and a contacts tab, and returns
 * them to the caller as a JSON-serialized Recipient list. A ViewPager holds the fragments and a
 * BottomNavigationView mirrors it. Page swipes update the checked navigation item, and navigation
 * taps move the pager. Both collapse search and rebuild the options menu, so the search view's
 * query listener is bound again to the fragment of the current tab. When the ContactsOnly extra is
 * true, only the contacts fragment is added and the navigation bar stays hidden.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;

using Bellanex.Client.AndroidClient.Fragments;
using Bellanex.Client.AndroidClient.Implementations;
using Bellanex.Client.AndroidClient.Utilities;
using Newtonsoft.Json;

namespace Bellanex.Client.AndroidClient.Activities
{
	[Activity(Name = "com.bellanex.android.SelectRecipientsActivity", Label = "@string/app_name", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public partial class SelectRecipients : AppCompatActivity, IMenuItemOnActionExpandListener
	{
		/// <summary>
		/// Boolean intent extra read in OnCreate; when it is absent it counts as false, so both
		/// tabs are shown.
		/// </summary>
		public const string ExtraContactsOnly = "ContactsOnly";
		/// <summary>
		/// Result extra key holding the JSON array of selected recipients; ShareFileHandler also
		/// returns its list under this key.
		/// </summary>
		public const string ResultRecipients = "Recipients";
		private SelectConversations conversations;
		private SelectContacts contacts;
		private BottomNavigationAdapter adapter;
		/// <summary>
		/// Navigation item checked by the last page change; null until the first page selection.
		/// </summary>
		private IMenuItem previousSelection;
		/// <summary>
		/// Search menu item, kept so tab changes can collapse an open search before switching.
		/// </summary>
		private IMenuItem search;
		private bool contactsOnly;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.recipients);

			SupportActionBar.EnableNavigableActionBar(Resource.String.close);

			if (OSHelpers.IsSystemVersionAtLeast((int)BuildVersionCodes.Lollipop))
			{
				Window.SetNavigationBarColor(this.ColorFromResource(Resource.Color.material_grey_50));
			}

			contactsOnly = Intent.GetBooleanExtra(ExtraContactsOnly, false);
			SetupViewPager();

			if (contactsOnly)
			{
				RecipientsNavigation.Visibility = ViewStates.Gone;
			}

			RecipientsNavigation.NavigationItemSelected += OnTabSelected;
			RecipientsPager.PageSelected += OnTabScrolled;
		}

		private void OnTabScrolled(object sender, ViewPager.PageSelectedEventArgs e)
		{
			search?.CollapseActionView();
			// Before any page change has been recorded, menu item 0 is unchecked instead of a
			// stored item.
			if (previousSelection != null)
			{
				previousSelection.SetChecked(false);
			}
			else
			{
				RecipientsNavigation.Menu.GetItem(0).SetChecked(false);
			}

			// The pager position doubles as the menu index, so page 0 checks menu item 0 and page
			// 1 checks item 1.
			var item = RecipientsNavigation.Menu.GetItem(e.Position);
			item.SetChecked(true);
			previousSelection = item;

			// Recreates the options menu so OnCreateOptionsMenu binds search to the newly shown
			// tab.
			InvalidateOptionsMenu();
		}

		private void OnTabSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
		{
			search?.CollapseActionView();

			switch (e.Item.ItemId)
			{
				case Resource.Id.menu_contacts:
					// Matches the pager order from SetupViewPager: conversations at 0, contacts at
					// 1.
					RecipientsPager.CurrentItem = 1;
					break;
				case Resource.Id.menu_chats:
					RecipientsPager.CurrentItem = 0;
					break;
			}

			InvalidateOptionsMenu();
		}

		private void SetupViewPager()
		{
			adapter = new BottomNavigationAdapter(SupportFragmentManager);
			if (!contactsOnly)
			{
				conversations = new SelectConversations();
				adapter.AddFragment(conversations);
			}

			contacts = new SelectContacts();
			adapter.AddFragment(contacts);

			RecipientsPager.Adapter = adapter;
			// With at most two pages, a limit of 3 keeps both pages alive while switching tabs.
			RecipientsPager.OffscreenPageLimit = 3;
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.conversation_search, menu);

			var manager = (SearchManager)GetSystemService(SearchService);
			var searchItem = menu.FindItem(Resource.Id.menu_search);
			if (searchItem?.ActionView is SearchView searchView)
			{
				search = searchItem;

				searchItem.SetOnActionExpandListener(this);

				searchView.InputType = (int)Android.Text.InputTypes.TextVariationFilter;
				searchView.ImeOptions = (int)ImeFlags.NoFullscreen | (int)ImeAction.Done;
				searchView.QueryHint = GetString(Resource.String.search);
				searchView.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));

				// SelectedItemId reflects the tab at the moment the menu is built, which is why
				// every tab change invalidates the menu.
				if (contactsOnly || RecipientsNavigation.SelectedItemId == Resource.Id.menu_contacts)
				{
					searchView.SetOnQueryTextListener(contacts);
				}
				else
				{
					searchView.SetOnQueryTextListener(conversations);
				}
			}

			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Android.Resource.Id.Home:
					// The result is set to Canceled before backing out, so the caller gets no
					// recipient list.
					SetResult(Result.Canceled);
					OnBackPressed();
					return true;
				case Resource.Id.menu_recipients_done:
					CompleteSelection();
					return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		private void CompleteSelection()
		{
			var result = new List<Models.Recipient>();

			// Fragments are read in adapter order, so conversation recipients come before contact
			// recipients. A fragment whose Recipients is null adds nothing, and with nothing
			// selected the result is an empty JSON array.
			for (var i = 0; i < adapter.Count; i++)
			{
				var fragment = adapter.GetItem(i);
				switch (fragment)
				{
					case SelectContacts contacts:
						var contactResult = contacts.Recipients;
						if (contactResult != null)
						{
							result.AddRange(contactResult);
						}
						break;
					case SelectConversations conversations:
						var conversationResult = conversations.Recipients;
						if (conversationResult != null)
						{
							result.AddRange(conversationResult);
						}
						break;
				}
			}

			SetResult(Result.Ok, new Intent().PutExtra(ResultRecipients, JsonConvert.SerializeObject(result)));
			Finish();
		}

		public bool OnMenuItemActionCollapse(IMenuItem item)
		{
			RecipientsNavigation.Visibility = contactsOnly ? ViewStates.Gone : ViewStates.Visible;
			return true;
		}

		public bool OnMenuItemActionExpand(IMenuItem item)
		{
			// The bottom navigation is hidden while search is expanded and shown again on
			// collapse unless contactsOnly is set.
			RecipientsNavigation.Visibility = ViewStates.Gone;
			return true;
		}
	}
}
