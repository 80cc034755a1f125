/*
 * Shows the user's schools in a scrollable, searchable list with alphabetical section headers. The
 * list can be refreshed from the server or from the client's local data, and it also works as a
 * picker that returns the chosen school's ID to the caller. Refresh runs on thread-pool tasks and
 * posts every UI change back through RunOnUiThread. It is started by OnStart, by a school-list
 * event from Main.Client, by a swipe, and by the long-press menu. A menu action decodes a QR code
 * from a chosen image and opens the matching user or group screen.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V7.View.Menu;
using Android.Views;

using Dasync.Collections;

using Bellanex.AppLink;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.BaseClasses;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Implementations;
using Bellanex.Client.AndroidClient.Utilities;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Items;
using NLog;
using Plugin.Media;
using Plugin.Media.Abstractions;
using FlexibleAdapter = DavideSteduto.FlexibleAdapter.FlexibleAdapter;

namespace Bellanex.Client.AndroidClient.Activities
{
	[Activity(Name = "com.bellanex.android.SchoolsActivity", Label = "@string/app_name", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class Schools : AppCompatActivity, FlexibleAdapter.IOnItemClickListener, FlexibleAdapter.IOnItemLongClickListener, SearchView.IOnQueryTextListener
	{
		private Binding.generic_reloadable_table R;		

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Intent extra key for a boolean; when true, the activity runs as a picker instead of a
		/// browser.
		/// </summary>
		public const string ExtraSelectionMode = "AsChooser";

		/// <summary>
		/// Result extra key under which the picked school's Id is returned in chooser mode.
		/// </summary>
		public const string ResultSelectionId = "SelectedID";

		/// <summary>
		/// Request code passed to the file picker and matched again in OnActivityResult.
		/// </summary>
		private const int FilePickerCallback = 100;

		private FlexibleAdapter adapter;

		private RecyclerView.LayoutManager layoutManager;

		private bool chooserMode = false;

		/// <summary>
		/// Caches one header per first phonetic character, so that items sharing an initial share
		/// one header object across refreshes.
		/// </summary>
		private Dictionary<char, AbstractHeaderItem> sectionHeaders;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.activity_schools);

			// Create your application here
			SupportActionBar.EnableNavigableActionBar(Resource.String.title_activity_schools);

			R = new Binding.generic_reloadable_table(this);

			// Defaults to false, so launching without the extra gives normal browsing.
			chooserMode = Intent.GetBooleanExtra(ExtraSelectionMode, false);

			if (chooserMode)
			{
				SupportActionBar.SetTitle(Resource.String.key_select_school_top);
			}

			adapter = new FastScrollableAdapter(null, this);
			adapter.SetAnimationOnForwardScrolling(true);
			// Keeps no offscreen view cache for the list.
			R.ReloadableTable.SetItemViewCacheSize(0);
			layoutManager = new SmoothScrollLinearLayoutManager(this);
			R.ReloadableTable.SetLayoutManager(layoutManager);
			R.ReloadableTable.SetAdapter(adapter);
			R.ReloadableTable.AddItemDecoration(new FlexibleItemDecoration(this).WithDefaultDivider(new Java.Lang.Integer(Resource.Drawable.divider_chatlist)));
			R.ReloadableRefresher.SetColorSchemeResources(Resource.Color.primary);
			adapter.SetFastScroller(R.fast_scroller);

			sectionHeaders = new Dictionary<char, AbstractHeaderItem>();

			// A pull-to-refresh gesture always asks the server, unlike the other refresh triggers,
			// which read only local data.
			R.ReloadableRefresher.Refresh += (sender, args) =>
			{
				Task.Run(() => Refresh(true));
			};

			// Subscribed here and removed in OnDestroy, so client events stop reaching an activity
			// that has been destroyed.
			Main.Client.NewEvent += ClientUpdatedEventHandler;
		}

		protected override void OnDestroy()
		{
			Main.Client.NewEvent -= ClientUpdatedEventHandler;

			base.OnDestroy();
		}

		/// <summary>
		/// Reacts only to SchoolListUpdate; other event types are ignored.
		/// </summary>
		void ClientUpdatedEventHandler(ViewModelClient client, ViewModelEventType type, object? arg)
		{
			if (type == ViewModelEventType.SchoolListUpdate)
			{
				Task.Run(() => Refresh());
			}
		}

		protected override void OnStart()
		{
			base.OnStart();

			Task.Run(() => Refresh());
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.menu_schools, menu);

			// A picker should only select, so the create and scan actions are hidden in chooser
			// mode.
			if (chooserMode)
			{
				menu.FindItem(Resource.Id.menu_organization_create)?.SetVisible(false);
				menu.FindItem(Resource.Id.menu_action_scan_qrcode)?.SetVisible(false);
			}

			var manager = (SearchManager)GetSystemService(SearchService);

			var searchItem = menu.FindItem(Resource.Id.menu_search);
			if (searchItem != null)
			{
				var searchView = searchItem.ActionView as SearchView;
				if (searchView != null)
				{
					searchView.InputType = (int)Android.Text.InputTypes.TextVariationFilter;
					searchView.ImeOptions = (int)Android.Views.InputMethods.ImeFlags.NoFullscreen | (int)Android.Views.InputMethods.ImeAction.Done;
					searchView.QueryHint = GetString(Resource.String.hint_search_school_by_name);
					searchView.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));
					searchView.SetOnQueryTextListener(this);
				}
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
				case Resource.Id.menu_action_view_incoming_codes:
					StartActivity(new Intent(this, typeof(ScratchPad)).PutExtra("Mode", (int)ScratchPadModes.IncomingLink));
					return true;
				case Resource.Id.menu_action_scan_qrcode:
					// On API 23 and above, storage permission is checked at runtime. Without it, a
					// warning replaces the picker, and the picker only offers files ending in .jpg
					// or .png.
					if (OSHelpers.IsSystemVersionAtLeast(23) && ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) != Android.Content.PM.Permission.Granted)
					{
						UIHelpers.ShowStorageAccessWarning(this);
					}
					else
					{
						UIHelpers.ShowFilePicker(this, FilePickerCallback, ".*\\.(jpg|png)$");
					}
					return true;
				case Resource.Id.menu_organization_create:
					StartActivity(new Intent(this, typeof(CreateOrganization)));
					// This activity is closed after the create screen starts.
					Finish();
					return true;
				default:
					return base.OnOptionsItemSelected(item);
			}
		}

		/// <summary>
		/// Blocks the calling thread on network and parallel calls, so every caller runs it through
		/// Task.Run rather than on the UI thread.
		/// </summary>
		private void Refresh(bool fromServer = false)
		{
			RunOnUiThread(() =>
			{
				if (!R.ReloadableRefresher.Refreshing)
				{
					R.ReloadableRefresher.Refreshing = true;
				}
			});

			try
			{
				if (fromServer)
				{
					try
					{
						// Failures in this server block are only logged, so the locally stored
						// list is still shown afterwards.
						List<global::AccessPoint.API.Models.APISchool> schools = WebApis.GetSchoolList(Main.Client.Uid, Main.Client.SessionKey);
						// Fetches details for each school concurrently and waits for all of them.
						// The list's display name is used when the details have none.
						schools.ParallelForEachAsync(async school => {
							var info = await Main.Client.AccessPointClient.School.GetSchoolInfoAsync(school.SchoolID).ConfigureAwait(false);
							Main.Client.UpdateSchool(new School { SchooldID = school.SchoolID, DisplayName = info.Result.DisplayName ?? school.DisplayName, Avatar = info.Result.Avatar, Roles = school.Roles });
						}).GetAwaiter().GetResult();
					}
					catch (Exception e)
					{
						Logger?.Error(e);
					}
				}
				List<SchoolItem> schoolItems = Main.Client.GetSchoolsList().Select(x =>
				{
					var schoolItem = new SchoolItem(x, false);

					// A PhoneticName of "Beta" gives the key 'B', and a later "Bravo" reuses that
					// header. A null or empty name gives no key and no header.
					var sectionKey = schoolItem.PhoneticName?.Length > 0 ? (char?)schoolItem.PhoneticName[0] : null ;
					// Several Refresh tasks can run at once, so access to the shared header
					// dictionary is serialized.
					lock (sectionHeaders)
					if (sectionKey != null)
					{
						if (!sectionHeaders.TryGetValue(sectionKey.Value, out var header))
						{
							header = new SimpleHeaderItem(sectionKey.Value.ToString());
							sectionHeaders.Add(sectionKey.Value, header);
						}
						schoolItem.Header = header;
					}
					return schoolItem;
				}).OrderBy(x => x.PhoneticName).ToList();
				RunOnUiThread(() =>
				{
					// The spinner is cleared here on success. Both catch blocks show a snackbar
					// and clear Refreshing as well.
					adapter.UpdateDataSet(schoolItems, true);

					R.ReloadableRefresher.Refreshing = false;
				});
			}
			catch (ChatClientException exception)
			{
				RunOnUiThread(() =>
				{
					R.ReloadableRefresher.Refreshing = false;
					Snackbar.Make(R.ReloadableTable, exception.Message, Snackbar.LengthShort).Show();
				});
			}
			catch (Exception e)
			{
				Logger?.Error(e);
				RunOnUiThread(() =>
				{
					R.ReloadableRefresher.Refreshing = false;
					Snackbar.Make(R.ReloadableTable, Resource.String.text_toast_action_request_fail, Snackbar.LengthShort).Show();
				});
			}
		}

		public bool OnItemClick(View view, int position)
		{
			// Positions holding a header or any other non-school item are ignored. The method
			// returns false in every case.
			if ((adapter.GetItem(position) is SchoolItem item))
			{
				if (chooserMode)
				{
					// In chooser mode the school's Id goes back to the caller under
					// ResultSelectionId and the activity closes; otherwise the overview screen
					// opens.
					SetResult(Result.Ok, new Intent().PutExtra(ResultSelectionId, item.Id));
					Finish();
				}
				else
				{
					StartActivity(new Intent(this, typeof(SchoolOverview)).PutExtra("ID", item.Id));
				}
			}
			return false;
		}

		public void OnItemLongClick(int position)
		{
			// Long-press menus are turned off while picking.
			if (chooserMode)
			{
				return;
			}
			var item = (SchoolItem)adapter.GetItem(position);
			var view = layoutManager.FindViewByPosition(position);

			var menu = new PopupMenu(this, view);
			menu.MenuInflater.Inflate(Resource.Menu.menu_contact, menu.Menu);
			menu.MenuItemClick += (sender, args) =>
			{
				switch (args.Item.ItemId)
				{
					// The menu's only handled action reloads the whole list from the server, not
					// just the pressed item.
					case Resource.Id.menu_contact_pull_from_server:
						Task.Run(() => Refresh(true));
						break;
				}
			};
			if (menu.Menu.Size() > 0)
			{
				// MenuPopupHelper is used so the popup can show its item icons.
				var popupHelper = new MenuPopupHelper(this, (MenuBuilder)menu.Menu, view);
				popupHelper.SetForceShowIcon(true);
				popupHelper.Show();
			}
		}

		public bool OnQueryTextChange(string newText)
		{
			var newFilter = new Java.Lang.String(newText);
			// Refiltering is skipped when the text gives no new filter; FilterItems is given a
			// delay of 300L.
			var newFilterApplied = adapter.HasNewFilter(newFilter);
			if (newFilterApplied)
			{
				adapter.SetFilter(newFilter);
				adapter.FilterItems(300L);
			}
			// Swipe refresh is disabled when the query applied a new filter and enabled again when
			// it did not.
			R.ReloadableRefresher.Enabled = !newFilterApplied;
			return true;
		}

		public bool OnQueryTextSubmit(string query)
		{
			// Submitting is handled the same way as typing.
			return OnQueryTextChange(query);
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode == FilePickerCallback)
			{
				if (resultCode == Result.Ok)
				{
					var path = data?.GetStringExtra("result_file_path");

					// Extract a QR image from the file.
					if (path != null && File.Exists(path))
					{
						// The image file is decoded into a bitmap on the UI thread, and only the
						// barcode scan and link lookup run in the background.
						ZXing.BitmapLuminanceSource source = new ZXing.BitmapLuminanceSource(Android.Graphics.BitmapFactory.DecodeFile(path));

						// The indefinite snackbar stays until a branch below dismisses it.
						var loading = Snackbar.Make(R.ReloadableTable, Resource.String.text_xamarin_save_photo, Snackbar.LengthIndefinite);
						loading.Show();

						Task.Run(async () =>
						{
							try
							{
								var reader = new ZXing.BarcodeReader();
								var result = reader.Decode(source);
								if (result == null)
								{
									// A scan that finds no code throws here, so it reaches the
									// generic catch and shows the incorrect-link dialog.
									throw new InvalidOperationException();
								}

								// The QR text must parse as a Uri; a malformed one also ends in
								// the incorrect-link dialog.
								var (id, link) = await Main.Client.DecodeLink(new Uri(result.Text)).ConfigureAwait(false);
								switch (ViewModelClient.BarcodeLinkToUidType(link))
								{
									case Interfaces.UidType.User:
										var userInfo = Main.Client.BarcodeLinkToUserInfo(link);
										RunOnUiThread(() =>
										{
											loading.Dismiss();
											StartActivity(new Intent(this, typeof(UserInfo)).PutExtra("ID", userInfo.Uid));
										});
										break;
									case Interfaces.UidType.GroupChat:
										var group = Main.Client.BarcodeLinkToGroupInfo(link);
										RunOnUiThread(() =>
										{
											loading.Dismiss();
											// A group without a school is passed as SchoolID -1
											// and a null SchoolName.
											StartActivity(new Intent(this, typeof(GroupPreview)).PutExtra("LinkID", id).PutExtra("GroupID", group.ChatGroup.GID).PutExtra("GroupName", group.ChatGroup.OriginalName).PutExtra("GroupAvatar", group.ChatGroup.Avatar).PutExtra("SchoolID", group.School?.SchooldID ?? -1L).PutExtra("SchoolName", group.School?.DisplayName));
										});
										break;
									default:
										break;
								}
							}
							catch (ChatClientException exception)
							{
								RunOnUiThread(() =>
								{
									loading.Dismiss();
									new Android.Support.V7.App.AlertDialog.Builder(this).SetCancelable(false).SetIcon(Resource.Mipmap.ic_launcher_round).SetTitle(Resource.String.text_dialog_execution_fail).SetMessage(exception.Message).SetPositiveButton(Resource.String.text_dialog_button_ok, (sender, args) => { }).Show();
								});
							}
							catch
							{
								RunOnUiThread(() =>
								{
									loading.Dismiss();
									new Android.Support.V7.App.AlertDialog.Builder(this).SetCancelable(false).SetIcon(Resource.Mipmap.ic_launcher_round).SetTitle(Resource.String.text_dialog_execution_fail).SetMessage(Resource.String.text_dialog_incorrect_link).SetPositiveButton(Resource.String.text_dialog_button_ok, (sender, args) => { }).Show();
								});
							}
						});
					}
				}

				// The picker result is fully handled here, so the base class never sees this
				// request code.
				return;
			}

			base.OnActivityResult(requestCode, resultCode, data);
		}
	}
}
