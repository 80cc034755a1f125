/*
 * Shows a chat group's details screen: the group is looked up in the local cache by the id in the
 * intent, up to five member rows and a "more members" row are filled, and an options list of
 * actions and preference switches is built. Clicks on the options list go through
 * GroupExtrasListListener to OnItemClicked or to the toggle methods. Network calls run on
 * background tasks and post their results back with RunOnUiThread. Leaving the group, clearing
 * history, or an Ok result from group management all set Result.Ok and finish, so the caller can
 * react. The group, members and optionsAdapter fields are filled in OnCreate and read by every
 * later handler.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Interfaces;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Items;
using DavideSteduto.FlexibleAdapter.UI;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Bellanex.Client.AndroidClient.Activities
{
	/// <summary>
	/// Handles group infomation.
	/// </summary>
	[Activity(Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait, Name = "com.bellanex.android.GroupInfoActivity")]
	public partial class GroupInfo : AppCompatActivity
	{
		/// <summary>
		/// Bundle key to gid(long).
		/// </summary>
		public const string ExtraGroupId = "ID";

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Bindings for the member rows in slot order, index 0 to 4 for Member1 to Member5 and
		/// index 5 for MoreMembers. PopulateGroupMembers indexes it by slot number, so the order of
		/// the Adds in OnCreate must match the switch in AddEventHandler(int, long).
		/// </summary>
		private readonly List<Binding.item_head> members = new List<Binding.item_head>(5);
		private ChatGroupInfo group;
		private FlexibleAdapter optionsAdapter;

		/// <summary>
		/// ViewPreferencesCallback, EditNicknameCallback and ClearHistoryCallback are ExtraItem
		/// callback codes. LeaveGroupCallback is the request code used when starting group
		/// management.
		/// </summary>
		private const int ViewPreferencesCallback = 11;
		private const int EditNicknameCallback = 12;
		private const int LeaveGroupCallback = 13;
		private const int ClearHistoryCallback = 14;

		/// <summary>
		/// On create.
		/// </summary>
		/// <param name="savedInstanceState"></param>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.Group_Info);

			UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.titleBack);

			// A missing extra yields -1. If the cache has no group for that id, the null path
			// below runs.
			group = Main.Client.GetChatGroupInfoFromLocalCache(Intent.GetLongExtra(ExtraGroupId, -1));
			if (group == null)
			{
				// Returns before the member rows are bound, so nothing below runs with a null
				// group.
				UIHelpers.ReportUnrecoverableError(this, "Group is null.");
				return;
			}
			else if (group.Status == ChatGroupStatus.Removed)
			{
				// A removed group gets a toast and the screen closes without loading members or
				// options.
				Toast.MakeText(this, Resource.String.infoGroupNoLongerExists, ToastLength.Long).Show();
				Finish();
				return;
			}

			// The order of these Adds fixes the slot indices used by PopulateGroupMembers and
			// AddEventHandler.
			members.Add(new Binding.item_head(Member1));
			members.Add(new Binding.item_head(Member2));
			members.Add(new Binding.item_head(Member3));
			members.Add(new Binding.item_head(Member4));
			members.Add(new Binding.item_head(Member5));
			members.Add(new Binding.item_head(MoreMembers));

			// Must run after the members list is filled, because it indexes into it.
			PopulateGroupMembers();
			PopulateOptions();
			LeaveGroupButton.Click += OnLeaveClicked;
		}

		/// <summary>
		/// The button stays disabled until the dialog is cancelled or the background attempt has
		/// finished.
		/// </summary>
		private void OnLeaveClicked(object sender, EventArgs args)
		{
			//disabled to prevent double-clicking
			LeaveGroupButton.Enabled = false;

			new AlertDialog.Builder(this) //
				.SetCancelable(false) //
				.SetIcon(Resource.Mipmap.icon) //
				.SetTitle(GetString(Resource.String.dialogTitleLeaveOrDisbandGroupFormat, group.OriginalName)) //
				.SetMessage(Resource.String.dialogMsgLeaveOrDisbandGroup) //
				.SetPositiveButton(Resource.String.msgOK, (o, e) => //
				{
					// Removing the current user from the group is a client call, so it runs off
					// the UI thread.
					_ = Task.Run(() =>
					{
						try
						{
							Main.Client.RemoveGroupMembers(group.GID, new long[] { Main.Client.Uid });
							RunOnUiThread(() =>
							{
								// Result.Ok tells the calling activity that the user left this
								// group.
								SetResult(Result.Ok);
								Finish();
							});
						}
						catch (ChatClientException ex)
						{
							RunOnUiThread(() => Snackbar.Make(LeaveGroupButton, ex.Message, Snackbar.LengthLong).Show());
						}
						catch (Exception ex)
						{
							Logger?.Error(ex);
							RunOnUiThread(() => Snackbar.Make(LeaveGroupButton, Resource.String.msgNetworkError, Snackbar.LengthLong).Show());
						}
						// Runs after every outcome, including success, where it is queued after
						// Finish.
						RunOnUiThread(() => LeaveGroupButton.Enabled = true);
					});
				}) //
				.SetNegativeButton(Resource.String.msgCancel, (o, e) => //
				{
					LeaveGroupButton.Enabled = true;
				}) //
				.Show();
		}

		private void PopulateGroupMembers()
		{
			// OrderBy on a bool puts false before true, so non-admins fill the first slots and
			// admins come last.
			var allMembers = Main.Client.GetGroupMembersInfo(group.GID).OrderBy(x => x.IsAdmin).ToList();
			int count = allMembers.Count;

			int i;
			// At most five members are shown. For example, with 8 members i stops at 5, and with 3
			// members it stops at 3.
			for (i = 0; i < count && i < 5; ++i)
			{
				var v = members[i];
				UIHelpers.SetProfileInfo(allMembers[i].Uid, group.GID, v.ProfileIcon, v.ProfileName);
			}

			// i now equals min(count, 5), so the arrow and "more members" label go into the first
			// unused slot. With 3 members that is Member4; with five or more it is the MoreMembers
			// row.
			var last = members[i];
			((ImageView)last.ProfileIcon).SetImageDrawable(UIHelpers.TintVectorDrawable(this, Resource.Drawable.ic_navigate_next, Resource.Color.colorSecondaryText));
			((TextView)last.ProfileName).SetText(Resource.String.titleMoreMembers);

			// Only slot i gets a click handler here, and -1 makes that handler open the full
			// member list.
			AddEventHandler(i, -1);
		}

		/// <summary>
		/// Maps a slot index to its row view. Indices outside 0 to 5 do nothing.
		/// </summary>
		private void AddEventHandler(int i, long id)
		{
			switch (i)
			{
				case 0:
					AddEventHandler(Member1, id);
					break;
				case 1:
					AddEventHandler(Member2, id);
					break;
				case 2:
					AddEventHandler(Member3, id);
					break;
				case 3:
					AddEventHandler(Member4, id);
					break;
				case 4:
					AddEventHandler(Member5, id);
					break;
				case 5:
					AddEventHandler(MoreMembers, id);
					break;
			}
		}

		/// <summary>
		/// An id of -1 opens GroupMembers for this group. Any other id opens UserInfo, passing that
		/// id under the ExtraGroupId key.
		/// </summary>
		private void AddEventHandler(LinearLayout view, long id)
		{
			if (id == -1) //navigate to group members
			{
				view.Click += (sender, args) => StartActivity(new Intent(this, typeof(GroupMembers)).PutExtra(ExtraGroupId, group.GID));
			}
			else
			{
				view.Click += (sender, args) => StartActivity(new Intent(this, typeof(UserInfo)).PutExtra(ExtraGroupId, id));
			}
		}

		private void PopulateOptions()
		{
			// prefs may be null, in which case both switches start off.
			var prefs = Main.Client.GetSessionPreferences(Interfaces.UidType.GroupChat, group.GID);
			// The list positions matter: the listener's DoNotDisturbPosition (2) and
			// ShowSenderPosition (3) are the indices of the two PreferenceSwitch items here.
			List<DavideSteduto.FlexibleAdapter.Items.IFlexible> extras = new List<DavideSteduto.FlexibleAdapter.Items.IFlexible>()
			{
				new ExtraItem(Resource.Drawable.ic_group_admin_view, Resource.Color.colorSecondaryText, GetString(Resource.String.titleGroupManage), ViewPreferencesCallback),
                new ExtraItem(Resource.Drawable.ic_alter_nickname, Resource.Color.colorSecondaryText, GetString(Resource.String.titleEditNickname), EditNicknameCallback),
                new PreferenceSwitch(Resource.Drawable.ic_do_not_disturb, Resource.Color.colorSecondaryText, Resource.String.titleDoNotDisturb, 0, prefs?.IsMuted ?? false),
				new PreferenceSwitch(Resource.Drawable.ic_show_sender, Resource.Color.colorSecondaryText, Resource.String.titleShowSenderName, 0,  prefs?.ShowFrom ?? false),
                new ExtraItem(Resource.Drawable.ic_baseline_delete_sweep_24, Resource.Color.colorSecondaryText, GetString(Resource.String.titleClearHistory), ClearHistoryCallback),
            };

			optionsAdapter = new FlexibleAdapter(extras, new GroupExtrasListListener(this));
			ViewCompat.SetNestedScrollingEnabled(GroupExtrasList, false);
			GroupExtrasList.SetLayoutManager(new SmoothScrollLinearLayoutManager(this));
			GroupExtrasList.SetAdapter(optionsAdapter);
			GroupExtrasList.AddItemDecoration(new FlexibleItemDecoration(this).WithDefaultDivider());
		}

		/// <summary>
		/// Dispatches the callback code of a clicked ExtraItem.
		/// </summary>
		private void OnItemClicked(int callback)
		{
			switch (callback)
			{
				case ViewPreferencesCallback:
					// Started for result with LeaveGroupCallback, so OnActivityResult can close
					// this screen when group management returns Ok.
					StartActivityForResult(new Intent(this, typeof(GroupManagement)).PutExtra(ExtraGroupId, group.GID), LeaveGroupCallback);
					break;
				case EditNicknameCallback:
					ChangeInGroupNickname();
					break;
				case ClearHistoryCallback:
					ClearHistory();
					break;
				case LeaveGroupCallback:
					break;
			}
		}

		/// <summary>
		/// React to <see cref="OnItemClicked(int)"/>.
		/// </summary>
		/// <param name="requestCode"></param>
		/// <param name="resultCode"></param>
		/// <param name="data"></param>
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			// Only an Ok result from group management is passed on. Any other result leaves this
			// screen open.
			if (requestCode == LeaveGroupCallback && resultCode == Result.Ok)
			{
				SetResult(Result.Ok);
				Finish();
			}
		}

		/// <summary>
		/// Lets the user edit their nickname in this group.
		/// </summary>
		private void ChangeInGroupNickname()
		{
			// user may be null. The hint then falls back to the current Uid and the text starts
			// empty.
			GroupMember user = Main.Client.GetGroupMemberInfo(group.GID, Main.Client.Uid);

			View contentView = LayoutInflater.Inflate(Resource.Layout.editor_dialog, null);
			var editor = contentView.FindViewById<AppCompatEditText>(Resource.Id.editor);
			editor.Hint = Main.Client.GetUserDisplayName(user?.Uid ?? Main.Client.Uid, -1, true);
			editor.Text = user?.Nickname ?? string.Empty;
			// Selecting the whole text lets typing replace the current nickname.
			editor.SetSelection(0, editor.Text.Length);

			var dialog = new AlertDialog.Builder(this) //
				.SetIcon(Resource.Mipmap.icon) //
				.SetTitle(Resource.String.titleEditNickname) //
				.SetView(contentView) //
				.SetPositiveButton(Resource.String.msgOK, (sender, args) =>
				{
					string name = editor.Text;
					// An unchanged nickname skips the call. With a null user, an empty name is not
					// equal to null, so the call still goes ahead.
					if (name == user?.Nickname)
						return;

					var loading = Snackbar.Make(GroupExtrasList, Resource.String.infoLoading, Snackbar.LengthIndefinite);
					loading.Show();

					_ = Task.Run(() =>
					{
						try
						{
							Main.Client.SetInGroupNickname(group.GID, name);
							RunOnUiThread(() =>
							{
								loading.Dismiss();
								Snackbar.Make(GroupExtrasList, Resource.String.infoNicknameSet, Snackbar.LengthShort).Show();
							});
						}
						catch (ChatClientException ex)
						{
							RunOnUiThread(() =>
							{
								loading.Dismiss();
								Snackbar.Make(GroupExtrasList, ex.Message, Snackbar.LengthLong).Show();
							});
						}
						catch (Exception ex)
						{
							Logger?.Error(ex);
							RunOnUiThread(() =>
							{
								loading.Dismiss();
								Snackbar.Make(GroupExtrasList, Resource.String.msgNetworkError, Snackbar.LengthLong).Show();
							});
						}
					});
				})//
				.SetNegativeButton(Resource.String.msgCancel, (sender, args) =>
				{
				})//
				.Create();

			// Shows the keyboard together with the dialog.
			dialog.Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);
			dialog.Show();

			//put cursor in editor
			editor.RequestFocus();
		}

		/// <summary>
		/// Called from a background task in the listener. It shows a snackbar on failure and
		/// returns false so the caller can revert the switch.
		/// </summary>
		private bool ToggleDoNotDisturb(bool isEnabled)
		{
			try
			{
				Main.Client.MuteSession(group.GID, Interfaces.UidType.GroupChat, isEnabled);
				return true;
			}
			catch (ChatClientException ex)
			{
				RunOnUiThread(() => Snackbar.Make(GroupExtrasList, ex.Message, Snackbar.LengthLong).Show());
			}
			catch (Exception ex)
			{
				Logger?.Error(ex);
				RunOnUiThread(() => Snackbar.Make(GroupExtrasList, Resource.String.msgNetworkError, Snackbar.LengthLong).Show());
			}
			return false;
		}

		/// <summary>
		/// Same contract as ToggleDoNotDisturb: true on success, false after reporting the error.
		/// </summary>
		private bool ToggleSenderNames(bool isEnabled)
		{
			try
			{
				Main.Client.ToggleSenderNames(group.GID, isEnabled);
				return true;
			}
			catch (ChatClientException ex)
			{
				RunOnUiThread(() => Snackbar.Make(GroupExtrasList, ex.Message, Snackbar.LengthLong).Show());
			}
			catch (Exception ex)
			{
				Logger?.Error(ex);
				RunOnUiThread(() => Snackbar.Make(GroupExtrasList, Resource.String.msgNetworkError, Snackbar.LengthLong).Show());
			}
			return false;
		}

		private void ClearHistory()
		{
			new AlertDialog.Builder(this) //
				.SetCancelable(false) //
				.SetIcon(Resource.Mipmap.icon) //
				.SetTitle(Resource.String.titleClearHistory) //
				.SetMessage(Resource.String.msgWillClearHistoryingMessages) //
				.SetPositiveButton(Resource.String.msgOK, (o, e) => //
				{
					try
					{
						// Runs on the UI thread inside the dialog callback. Both deletions are
						// local-cache and home-page operations.
						Main.Client.DeleteLocalSession(group.GID, (byte)UidType.GroupChat);
						Main.Client.MyHomePage.DeleteHomePageItem(group.GID, (byte)UidType.GroupChat);
					}
					catch
					{
						//quietly catch because this isn't critical
					}
					// Runs whether or not the deletions threw, so the user always sees the cleared
					// message and the caller always gets Result.Ok.
					RunOnUiThread(() =>
					{
						Toast.MakeText(this, GetString(Resource.String.infoHistoryOfXCleared, group.OriginalName), ToastLength.Long).Show();
						SetResult(Result.Ok);
						Finish();
					});
				}) //
				.SetNegativeButton(Resource.String.msgCancel, (o, e) => //
				{
				}) //
				.Show();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.group_info, menu);
			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.action_share:
					// The share action fetches a QR code link for the group and opens Transponder
					// with it. An indefinite snackbar shows loading until the request ends.
					var loading = Snackbar.Make(GroupExtrasList, Resource.String.infoLoading, Snackbar.LengthIndefinite);
					loading.Show();
					void showNetworkError()
					{
						loading.Dismiss();
						Snackbar.Make(LeaveGroupButton, Resource.String.msgNetworkError, Snackbar.LengthLong).Show();
					}
					_ = Task.Run(async () =>
					{
						try
						{
							var response = await Main.Client.AccessPointClient.ChatGroup.GetQRCodeLink(group.GID);
							// A failed response or a null result becomes a ChatClientException so
							// that its message is shown below.
							if (!response.Success || response.Result == null) throw new ChatClientException(response.Message);
							RunOnUiThread(() =>
							{
								loading.Dismiss();
								// Transponder receives the link, its expiration, the group id and
								// the id type as extras.
								StartActivity(new Intent(this, typeof(Transponder))
									.PutExtra("Link", response.Result.AppLink)
									.PutExtra("Expiration", response.Result.ExpireTime)
									.PutExtra("Id", group.GID)
									.PutExtra("IdType", (int)UidType.GroupChat));
							});
						}
						catch (ChatClientException ex)
						{
							RunOnUiThread(() =>
							{
								loading.Dismiss();
								Snackbar.Make(LeaveGroupButton, ex.Message, Snackbar.LengthLong).Show();
							});
						}
						catch
						{
							// Other exceptions show the generic network error, but only while the
							// activity is still alive.
							if (!IsDestroyed) RunOnUiThread(showNetworkError); //if the activity is destroyed, ignore this.
						}
					});
					return true;
				case Android.Resource.Id.Home:
					OnBackPressed();
					return true;
				default:
					return base.OnOptionsItemSelected(item);
			}
		}

		/// <summary>
		/// Click listener for the options list. It holds the owning activity to reach its adapter
		/// and handlers.
		/// </summary>
		private sealed class GroupExtrasListListener : Java.Lang.Object, FlexibleAdapter.IOnItemClickListener
		{
			private readonly GroupInfo activity;
			private const int DoNotDisturbPosition = 2;
			private const int ShowSenderPosition = 3;

			public GroupExtrasListListener(GroupInfo activity)
			{
				this.activity = activity;
			}

			public bool OnItemClick(View view, int position)
			{
				// ExtraItem rows are routed by their callback code. Other rows are routed by their
				// position.
				if (activity.optionsAdapter.GetItem(position) is ExtraItem item)
				{
					activity.OnItemClicked(item.CallbackCode);
				}
				else switch (position)
					{
						case DoNotDisturbPosition:
							if (view is SwitchCompat switchDoNotDisturb)
							{
								// The switch state is read on the UI thread before the background
								// task starts.
								bool muteChecked = switchDoNotDisturb.Checked;
								_ = Task.Run(() =>
								{
									if (!activity.ToggleDoNotDisturb(muteChecked))
									{
										activity.RunOnUiThread(() =>
										{
											if (activity.optionsAdapter.GetItem(position) is PreferenceSwitch preferenceItem)
											{
												// When the server call fails, the switch is set back
												// to its previous value and the adapter redraws that
												// row.
												preferenceItem.Status = !muteChecked;
												activity.optionsAdapter.UpdateItem(position, preferenceItem, null);
											}
										});
									}
								});
							}
							break;
						case ShowSenderPosition:
							if (view is SwitchCompat switchShowSender)
							{
								bool showSenderChecked = switchShowSender.Checked;
								_ = Task.Run(() =>
								{
									if (!activity.ToggleSenderNames(showSenderChecked))
									{
										activity.RunOnUiThread(() =>
										{
											if (activity.optionsAdapter.GetItem(position) is PreferenceSwitch preferenceItem)
											{
												preferenceItem.Status = !showSenderChecked;
												activity.optionsAdapter.UpdateItem(position, preferenceItem, null);
											}
										});
									}
								});
							}
							break;
					}
				// Returns false for every click, whichever branch handled it.
				return false;
			}
		}
	}
}
