/*
 * Shows who has answered one announcement, grouped under a section header for each response type,
 * with a search box that filters the list. OnCreate resolves the announcement from the intent
 * extras, wires the recycler view to a FlexibleAdapter and starts Load on a background task. Load
 * builds the rows and the shared headers, then hands the sorted list to the adapter on the UI
 * thread. The search callbacks re-filter the adapter only when the query text actually changes.
 */
using System.Threading.Tasks;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;

using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Items;

using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.ChatClient.VM;

using Binding;

namespace Bellanex.Client.AndroidClient.Activities
{
	[Activity (Name = "com.bellanex.android.ResponsesActivity",
		       Label = "@string/app_name",
		       ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class AnnouncementResponses: AppCompatActivity, FlexibleAdapter.IOnItemClickListener, SearchView.IOnQueryTextListener
	{
		public const string ExtraAnnouncementId = "ID";
		public const string ExtraGroupId = "GroupID";

		/// <summary>
		/// Binding over the shared reloadable table layout; it is set only after the announcement
		/// lookup succeeds.
		/// </summary>
		private generic_reloadable_table R;

		private ZhihuiInfo announcement;
		private FlexibleAdapter adapter;
		/// <summary>
		/// One header per response type, filled lazily by Load, so every row with the same type
		/// points at the same header instance and they group into one section.
		/// </summary>
		private Dictionary<ResponseType, AbstractHeaderItem> sectionHeaders;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.generic_reloadable_table);
			SupportActionBar.EnableNavigableActionBar (Resource.String.title_responses);

			Sentry.SentrySdk.AddBreadcrumb ("View Responses activity created.");

			// Both extras default to -1 when absent, which is then passed to the lookups as an
			// ordinary id.
			long annId = Intent.GetLongExtra (ExtraAnnouncementId, -1);
			long grpId = Intent.GetLongExtra (ExtraGroupId, -1);
			// The announcement id is tried first; the group chat id is only a fallback, used when
			// the first lookup returns null.
			if ((announcement = Main.Client.GetAnnouncementById (annId)) == null
				&& (announcement = Main.Client.GetAnnouncementByChatId (grpId)) == null) {
				UIHelpers.ReportUnrecoverableError (this, "Responses activity called without Announcement ID.");
				// Returning here skips the adapter setup and Load, so nothing tries to read the
				// null announcement.
				return;
			}
			
			R = new generic_reloadable_table (this);
			adapter = new FlexibleAdapter (null, this);

			R.ReloadableTable.HasFixedSize = true;
			R.ReloadableTable.SetLayoutManager (new SmoothScrollLinearLayoutManager (this));
			R.ReloadableTable.SetAdapter (adapter);
			// The default divider is drawn only for the view type given here, the member response
			// row layout.
			R.ReloadableTable.AddItemDecoration (new FlexibleItemDecoration (this).WithDefaultDivider (new Java.Lang.Integer (Resource.Layout.view_member_response)));
			R.ReloadableRefresher.SetColorSchemeResources (Resource.Color.colorAccent);
			// There is no pull-to-refresh on this screen; the list is loaded once.
			R.ReloadableRefresher.Enabled = false;

			sectionHeaders = new Dictionary<ResponseType, AbstractHeaderItem> ();

			Task.Run (Load);
		}

		protected override void OnDestroy()
		{
			Sentry.SentrySdk.AddBreadcrumb ("View Responses activity destroyed.");

			base.OnDestroy ();
		}

		public override bool OnCreateOptionsMenu (Android.Views.IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.options_search, menu);

			var searchManager = (SearchManager) GetSystemService (Context.SearchService);

			var searchItem = menu.FindItem (Resource.Id.search_menu);
			if (searchItem != null) {
				var searchView = searchItem.ActionView as SearchView;
				if (searchView != null) {
					searchView.InputType = (int) Android.Text.InputTypes.TextVariationFilter;
					searchView.ImeOptions = (int) Android.Views.InputMethods.ImeFlags.NoFullscreen | (int) Android.Views.InputMethods.ImeAction.Done;
					searchView.QueryHint = GetString (Resource.String.hint_search);
					searchView.SetSearchableInfo (searchManager.GetSearchableInfo (ComponentName));
					searchView.SetOnQueryTextListener (this);
				}
			}
			return true;
		}

		public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home) {
				OnBackPressed ();
				return true;
			}
			return base.OnOptionsItemSelected (item);
		}

		void Load()
		{
			// Runs off the UI thread; sectionHeaders is only touched here, inside this one pass.
			var responses = Main.Client.GetAnnouncementResponses (announcement.ZhihuiID)
				         .Select (x => {
				// LastUpdated is read as a Windows file time, converted to local time and
				// formatted with the invariant culture so the separators stay literal slashes and
				// colons.
				var timestamp = DateTime.FromFileTimeUtc (x.LastUpdated).ToLocalTime().ToString ("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
				
				MemberResponseItem item;
				item = new MemberResponseItem (x.UserId, announcement.ChatId, x.ResponseType, timestamp);
				if (!sectionHeaders.TryGetValue (x.ResponseType, out AbstractHeaderItem header)) {
					switch (x.ResponseType) {
					case ResponseType.Acknowledged:
						header = new SimpleHeaderItem (GetString (Resource.String.title_done));
						break;
					case ResponseType.WillNotDo:
						header = new SimpleHeaderItem (GetString (Resource.String.title_will_not_do));
						break;
					default:
						header = new SimpleHeaderItem (GetString (Resource.String.title_no_reply));
						break;
					}
					sectionHeaders.Add (x.ResponseType, header);
				}
				item.Header = header;

				return item;
			}).OrderByDescending (x => x.Status)
			  .ThenBy (x => x.PhoneticName).ToList ();

			// The adapter drives views, so the new data set must be applied on the UI thread.
			RunOnUiThread (() => {
				adapter.UpdateDataSet (responses, true);
			});
		}

		public bool OnItemClick (Android.Views.View view, int position)
		{
			if (adapter.GetItem (position) is MemberResponseItem item) {
				StartActivity (new Intent (this, typeof (UserInfo))
				               .PutExtra (ExtraAnnouncementId, item.UserId)
				               .PutExtra ("CurrentSession", false));
			}

			// Returning false leaves the adapter's own click handling in place.
			return false;
		}

		public bool OnQueryTextChange (string newText)
		{
			var newFilter = new Java.Lang.String (newText);

			// Re-filtering only on a changed query keeps repeated callbacks with the same text
			// from restarting the filter.
			var isNewFilter = adapter.HasNewFilter (newFilter);
			if (isNewFilter) {
				adapter.SetFilter (newFilter);
				// The filter runs after a 300 ms delay, so quick typing does not filter on every
				// keystroke.
				adapter.FilterItems (300);
			}
			R.ReloadableRefresher.Enabled = !isNewFilter;

			return true;
		}

		public bool OnQueryTextSubmit (string query)
		{
			// Submitting behaves exactly like typing; the same filter path is used.
			return OnQueryTextChange (query);
		}
	}
}
