/*
 * Lets a user view and change the settings of one chat group: its name, its avatar, a
 * do-not-disturb window with pickable start and end times, messaging restriction, invite policy,
 * member invisibility and friending restriction. OnCreate loads the group from the local cache by
 * the id in the launching intent, fills each row from the cached values, gates the controls on
 * admin status and then attaches the handlers. Most switch handlers follow one pattern: read the
 * new state on the UI thread, disable the row, make a blocking web call on a pool thread, then
 * update and save the cached group on success. On failure the handler restores the switch and
 * shows a snackbar, and in every case the row is re-enabled through RunOnUiThread. Avatar changes
 * and time picks go out to other activities and return through OnActivityResult, keyed by request
 * codes. The fields dndStarts and dndEnds carry the chosen times between the pickers,
 * UpdateDNDTime and the mute call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AccessPoint.API.Models;
using DavideSteduto.FlexibleAdapter;
using Binding;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Spannables;
using Bellanex.Client.AndroidClient.Utilities;
using FFImageLoading;
using FFImageLoading.Transformations;
using Plugin.Media;
using VikramKakkar.SublimePicker.Helpers;
using IParcelable = Android.OS.IParcelable;
using JetBrains.Annotations;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait,
              Name = "com.bellanex.android.GroupManagementActivity")]
    public partial class GroupManagement : AppCompatActivity
    {
        #region Constants

        /// <summary>
        /// Intent extra key under which callers pass the group id as a long. OnCreate reads it with
        /// -1 as the fallback when the extra is absent.
        /// </summary>
        public const string ExtraGroupId = "ID";

        /// <summary>
        /// Request codes given to StartActivityForResult and matched in OnActivityResult. They must
        /// stay distinct so each result reaches the right case. This one marks the avatar preview
        /// screen, which returns a file path.
        /// </summary>
        private const int UploadAvatarCallback = 101;

        /// <summary>
        /// Request code for the picker opened from the start time in the do-not-disturb title. Its
        /// result replaces dndStarts.
        /// </summary>
        private const int DNDStartCallback = 102;

        /// <summary>
        /// Request code for the picker opened from the end time. Its result replaces dndEnds.
        /// </summary>
        private const int DNDEndCallback = 103;

        #endregion

        #region Internal layout

        /// <summary>
        /// Row wrappers built in OnCreate around the layout's views. The extra rows expose an icon
        /// and a title. The preference rows also expose a description and a switch, which the
        /// handlers enable, disable and check.
        /// </summary>
        private item_extra changeIcon;

        private item_extra changeName;

        /// <summary>
        /// Do-not-disturb row. While its switch is on, UpdateDNDTime replaces its title with a
        /// spannable carrying clickable start and end times.
        /// </summary>
        private item_preference prefNotification;

        /// <summary>
        /// Row whose switch mirrors group.IsMessagingRestricted. Turning it off also clears member
        /// invisibility.
        /// </summary>
        private item_preference prefMute;

        /// <summary>
        /// Row whose switch mirrors group.AddUserPolicy and is checked when that value is 1.
        /// </summary>
        private item_preference prefInviteOnly;

        /// <summary>
        /// Depends on prefMute: it is enabled only while messaging is restricted, and only for
        /// admins.
        /// </summary>
        private item_preference prefInvisibleMembers;

        /// <summary>
        /// Row whose switch mirrors group.IsFriendingRestricted.
        /// </summary>
        private item_preference prefNoFriending;

        #endregion

        #region Fields

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Cached group being edited. It is null only when the cache lookup in OnCreate fails, and
        /// then OnCreate returns before any handler is attached, so the handlers use it without
        /// checks. Background tasks change its properties and save it back through SaveGroupSafe.
        /// </summary>
        [CanBeNull]
        private ChatGroupInfo group;

        /// <summary>
        /// Start and end times of day of the do-not-disturb window. OnCreate fills them from the
        /// group; later, picker results replace them and UpdateDNDTime normalizes them.
        /// Helpers.TimeSpanToUtc converts them before each mute call.
        /// </summary>
        private TimeSpan dndStarts;

        private TimeSpan dndEnds;

        /// <summary>
        /// Computed once in OnCreate. It is false when the current user has no member record for
        /// the group or the record is not an admin.
        /// </summary>
        private bool isAdmin;

        #endregion

        #region Activity

        /// <summary>
        /// Loads the group, fills every row from its cached values, then applies admin gating and
        /// attaches the handlers. ToggleDependencySettings runs before ToggleControls so that, for
        /// non-admins, the latter can override the invisible-members row.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.group_management);
            // Shows the up arrow in the action bar. Its taps arrive in OnOptionsItemSelected as
            // the Home item.
            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.titleGroupManage);

            // A missing extra yields -1, which goes to the cache lookup like any other id. The
            // null check below covers any id the cache does not hold.
            group = Main.Client.GetChatGroupInfoFromLocalCache(Intent.GetLongExtra(ExtraGroupId, -1L));
            if (group == null)
            {
                // Returning here leaves the rows unfilled and no handlers attached, so no later
                // code can run against a null group.
                UIHelpers.ReportUnrecoverableError(this, "Group Management: Group ID is null.");
                return;
            }

            // A null member record falls back to false, so a user the cache does not list as a
            // member is treated as a non-admin.
            isAdmin = Main.Client.GetGroupMemberInfo(group.GID, Main.Client.Uid)?.IsAdmin ?? false;

            // The third output of the conversion is not used on this screen; the discard only
            // satisfies the out parameter.
            bool _ = false;
            // Fills dndStarts and dndEnds from the group's stored push-disabled start and end. The
            // title spans and later mute calls therefore start from the group's current window.
            Helpers.TimesOfDayFromUtc(group.GroupPushDisabledStartAt, group.GroupPushDisabledEndAt,
                                      out dndStarts, out dndEnds, out _);

            // Every later access to icons, titles, descriptions and switches goes through these
            // wrappers rather than the raw layout views.
            changeIcon           = new item_extra(ChangeGroupIcon);
            changeName           = new item_extra(ChangeGroupName);
            prefNotification     = new item_preference(GroupDNDOption);
            prefMute             = new item_preference(GroupMuteOption);
            prefInviteOnly       = new item_preference(GroupPolicyOption);
            prefInvisibleMembers = new item_preference(GroupPartialMembers);
            prefNoFriending      = new item_preference(GroupFriendingOption);

            // The heading shows OriginalName, which is the same property OnChangeGroupName edits
            // and refreshes.
            GroupName.Text = group.OriginalName;
            changeIcon.ExtraItemIcon.SetImageDrawable(UIHelpers.TintVectorDrawable(this,
                                                          Resource.Drawable.ic_material_pictures_colored,
                                                          Resource.Color.background));
            changeIcon.ExtraItemTitle.SetText(Resource.String.dialog_change_avatar_upload_button);

            changeName.ExtraItemIcon.SetImageDrawable(UIHelpers.TintVectorDrawable(this,
                                                          Resource.Drawable.ic_material_nametag_colored,
                                                          Resource.Color.background));
            changeName.ExtraItemTitle.SetText(Resource.String.msg_set_chat_group_name);

            prefNotification.SwitchIcon.SetImageDrawable(UIHelpers.TintVectorDrawable(this,
                                                             Resource.Drawable.mute_white_24dp,
                                                             Resource.Color.background));
            // The title starts as the formatted string with an empty argument. When push is
            // disabled, UpdateDNDTime replaces it with clickable time spans.
            prefNotification.SwitchTitle.Text = GetString(Resource.String.msg_skip_notification_of_group_for_a_time,
                                                          string.Empty);
            // A TextView needs LinkMovementMethod for clickable spans to receive taps. Without it,
            // the start and end times drawn by UpdateDNDTime could not open the pickers.
            prefNotification.SwitchTitle.MovementMethod = LinkMovementMethod.Instance;
            prefNotification.SwitchDescription.SetText(Resource.String.msg_quiet_notice);
            // Only a group with push already disabled gets the time spans here. Otherwise the
            // plain title stays until the switch is turned on.
            if (group.IsGroupPushDisabled)
            {
                prefNotification.SwitchWidget.Checked = true;
                UpdateDNDTime();
            }
            // The icon set above is hidden at once, so only the title, description and switch
            // show. The mute, invite and other rows below do the same.
            prefNotification.SwitchIcon.Visibility = ViewStates.Gone;

            prefMute.SwitchIcon.SetImageDrawable(UIHelpers.TintVectorDrawable(this,
                                                     Resource.Drawable.ic_material_audio_mute_filled_colored,
                                                     Resource.Color.background));
            prefMute.SwitchTitle.SetText(Resource.String.msg_all_colon);
            prefMute.SwitchDescription.SetText(Resource.String.msg_do_not_disturb_group_of_abbreviation);
            prefMute.SwitchIcon.Visibility = ViewStates.Gone;
            // The switch only reflects the cached flag. Setting Checked in code does not raise
            // Click, so no web call is made here.
            if (group.IsMessagingRestricted)
                prefMute.SwitchWidget.Checked = true;

            prefInviteOnly.SwitchIcon.SetImageDrawable(UIHelpers.TintVectorDrawable(this,
                                                           Resource.Drawable.add_friend_filled_36dp,
                                                           Resource.Color.background));
            prefInviteOnly.SwitchTitle.SetText(Resource.String.prompt_join_chat_group_without_approval);
            prefInviteOnly.SwitchDescription.SetText(Resource.String.msg_join_chat_group_without_approval);
            prefInviteOnly.SwitchIcon.Visibility = ViewStates.Gone;
            // AddUserPolicy is stored as an int. Only 1 turns the switch on, and
            // OnToggleGroupPolicy writes 1 or 0 back.
            if (group.AddUserPolicy == 1)
                prefInviteOnly.SwitchWidget.Checked = true;

            prefInvisibleMembers.SwitchTitle.SetText(Resource.String.msg_hide_members_info);
            prefInvisibleMembers.SwitchDescription.SetText(Resource.String.msg_hide_members_info_description);
            prefInvisibleMembers.SwitchIcon.Visibility = ViewStates.Gone;
            // Enables the invisible-members row only when messaging is restricted and picks its
            // description to match. ToggleControls below may still disable the row for non-admins.
            ToggleDependencySettings(group.IsMessagingRestricted);
            if (group.AreMembersInvisible)
                prefInvisibleMembers.SwitchWidget.Checked = true;

            prefNoFriending.SwitchTitle.SetText(Resource.String.grp_manage_no_friending);
            prefNoFriending.SwitchDescription.SetText(Resource.String.grp_manage_no_friending_desc);
            prefNoFriending.SwitchIcon.Visibility = ViewStates.Gone;
            if (group.IsFriendingRestricted)
                prefNoFriending.SwitchWidget.Checked = true;

            // For non-admins this disables every control and shows the admin note. For admins, the
            // invisible-members row keeps the state set just above.
            ToggleControls(isAdmin);

            // Handlers are attached last, after the null check. Switch handlers use Click, which
            // fires only on user taps, so the programmatic Checked assignments above and in the
            // revert paths do not re-enter them.
            ChangeGroupIcon.Click                       += OnChangeGroupPicture;
            ChangeGroupName.Click                       += OnChangeGroupName;
            prefNotification.SwitchWidget.Click         += OnManageGroupNotifications;
            prefMute.SwitchWidget.Click                 += OnToggleGroupMute;
            prefInviteOnly.SwitchWidget.Click           += OnToggleGroupPolicy;
            prefInvisibleMembers.SwitchWidget.Click     += OnInvisibilityChanged;
            prefNoFriending.SwitchWidget.Click          += OnDisableFriending;

            // Shows the default icon at once and starts loading the group's avatar URL if it has
            // one.
            LoadGroupIcon(group.Avatar);
        }

        /// <summary>
        /// Sends the invite policy shown by the switch after the tap to the server, then mirrors it
        /// into the cached group as 1 or 0 and saves it. The row stays disabled for the whole call,
        /// so the switch cannot change under the revert logic.
        /// </summary>
        private void OnToggleGroupPolicy(object sender, EventArgs e)
        {
            prefInviteOnly.SwitchTitle.Enabled       =
            prefInviteOnly.SwitchDescription.Enabled =
            prefInviteOnly.SwitchWidget.Enabled      = false;

            // Read on the UI thread before Task.Run. Click fires after the switch has already
            // toggled, so this is the new value the user wants.
            bool state = prefInviteOnly.SwitchWidget.Checked; //toggled state
            Task.Run(() =>
                     {
                         try
                         {
                             // Blocking web call run on a pool thread so the UI thread stays
                             // responsive. The cached group is updated only after the call returns
                             // without throwing.
                             WebApis.ChatGroupSetAddUserPolicy(group.GID, state, Main.Client.Uid,
                                                               Main.Client.SessionKey);
                             if (state)
                                 group.AddUserPolicy = 1;
                             else
                                 group.AddUserPolicy = 0;
                             Main.Client.SaveGroupSafe(group);
                         }
                         catch (ChatClientException ex)
                         {
                             // Server-side errors arrive as ChatClientException and show their own
                             // message. Any other exception is logged in the next block and
                             // replaced by a generic text.
                             RunOnUiThread(() =>
                                           {
                                               Snackbar.Make(prefInviteOnly.SwitchWidget, ex.Message,
                                                             Snackbar.LengthShort).Show();
                                               // On failure the switch is flipped back to the state
                                               // it had before the tap. No cached group field is
                                               // changed on this path.
                                               prefInviteOnly.SwitchWidget.Checked =
                                                   !prefInviteOnly.SwitchWidget.Checked; //revert
                                           });
                         }
                         catch (Exception ex)
                         {
                             Logger?.Error(ex);
                             RunOnUiThread(() =>
                                           {
                                               Snackbar.Make(prefInviteOnly.SwitchWidget,
                                                             Resource.String.snackbar_unable_to_update_preferences,
                                                             Snackbar.LengthShort).Show();
                                               prefInviteOnly.SwitchWidget.Checked =
                                                   !prefInviteOnly.SwitchWidget.Checked; //revert
                                           });
                         }

                         // Runs after both the success path and a handled failure, because both
                         // catch blocks swallow the exception. It is posted after any revert, so
                         // the row comes back enabled in its final state.
                         RunOnUiThread(() =>
                                       {
                                           prefInviteOnly.SwitchTitle.Enabled       =
                                           prefInviteOnly.SwitchDescription.Enabled =
                                           prefInviteOnly.SwitchWidget.Enabled      = true;
                                       });
                     });
        }

        /// <summary>
        /// Opens a modal dialog prefilled with the current name. The button stays disabled until OK
        /// or Cancel completes, so only one rename can be in flight. The dialog is not cancelable,
        /// so a back press or an outside tap cannot close it without re-enabling the button.
        /// </summary>
        private void OnChangeGroupName(object sender, EventArgs args)
        {
            ChangeGroupName.Enabled = false;

            View dialogView = LayoutInflater.Inflate(Resource.Layout.dialog_edit_text, null);
            var  editor     = dialogView.FindViewById<Android.Support.V7.Widget.AppCompatEditText>(Resource.Id.edit);
            // If OriginalName is null, the editor starts empty instead.
            editor.Hint = group.OriginalName ?? string.Empty;
            editor.Text = group.OriginalName ?? string.Empty;
            // Selects the whole current name, so typing replaces it rather than appending to it.
            editor.SetSelection(0, editor.Text.Length);

            var dlg = new Android.Support.V7.App.AlertDialog.Builder(this).SetCancelable(false)
                                                                           .SetIcon(Resource.Mipmap.ic_launcher)
                                                                           .SetTitle(Resource.String.msg_set_chat_group_name)
                                                                           .SetView(dialogView)
                                                                           .SetPositiveButton(Resource.String.dialog_ok, (o, e) =>
                                                                                              {
                                                                                                  string newName = editor.Text;
                                                                                                  // An unchanged name skips the server call. String ==
                                                                                                  // compares ordinally, so a change only in letter
                                                                                                  // case still counts as a change and is sent.
                                                                                                  if (newName == group.OriginalName)
                                                                                                  {
                                                                                                      ChangeGroupName.Enabled = true;
                                                                                                      return;
                                                                                                  }

                                                                                                  // An indefinite snackbar stays up until one of the
                                                                                                  // branches below dismisses it.
                                                                                                  var loading = Snackbar.Make(ChangeGroupName,
                                                                                                                              Resource.String.msg_loading,
                                                                                                                              Snackbar.LengthIndefinite);
                                                                                                  loading.Show();
                                                                                                  Task.Run(()
                                                                                                               =>
                                                                                                           {
                                                                                                               try
                                                                                                               {
                                                                                                                   WebApis.SetChatGroupDisplayName(group.GID,
                                                                                                                       newName,
                                                                                                                       Main.Client.Uid,
                                                                                                                       Main.Client.SessionKey);
                                                                                                                   // Updated only after the server accepts the name. It
                                                                                                                   // is written on the pool thread, and the heading is
                                                                                                                   // then refreshed on the UI thread.
                                                                                                                   group.OriginalName = newName;
                                                                                                                   RunOnUiThread(()
                                                                                                                                     =>
                                                                                                                                 {
                                                                                                                                     loading.Dismiss();
                                                                                                                                     GroupName.Text = newName;
                                                                                                                                     Snackbar
                                                                                                                                        .Make(ChangeGroupName,
                                                                                                                                              Resource.String.snackbar_chat_group_updated_successfully,
                                                                                                                                              Snackbar.LengthShort)
                                                                                                                                        .Show();
                                                                                                                                 });
                                                                                                               }
                                                                                                               catch (ChatClientException ex)
                                                                                                               {
                                                                                                                   RunOnUiThread(()
                                                                                                                                     =>
                                                                                                                                 {
                                                                                                                                     loading.Dismiss();
                                                                                                                                     Snackbar
                                                                                                                                        .Make(ChangeGroupName,
                                                                                                                                              ex.Message,
                                                                                                                                              Snackbar.LengthShort)
                                                                                                                                        .Show();
                                                                                                                                 });
                                                                                                               }
                                                                                                               catch (Exception ex)
                                                                                                               {
                                                                                                                   Logger?.Error(ex);
                                                                                                                   RunOnUiThread(()
                                                                                                                                     =>
                                                                                                                                 {
                                                                                                                                     loading.Dismiss();
                                                                                                                                     Snackbar
                                                                                                                                        .Make(ChangeGroupName,
                                                                                                                                              Resource.String.snackbar_unable_to_update_preferences,
                                                                                                                                              Snackbar.LengthShort)
                                                                                                                                        .Show();
                                                                                                                                 });
                                                                                                               }

                                                                                                               // Re-enables the button whatever the outcome, since
                                                                                                               // each catch swallows its exception. It is posted
                                                                                                               // after the branch's own snackbar work.
                                                                                                               RunOnUiThread(()
                                                                                                                                 =>
                                                                                                                             {
                                                                                                                                 ChangeGroupName
                                                                                                                                    .Enabled =
                                                                                                                                     true;
                                                                                                                             });
                                                                                                           });
                                                                                              })
                                                                           .SetNegativeButton(Resource.String.dialog_cancel, (o, e) =>
                                                                                              {
                                                                                                  ChangeGroupName.Enabled = true;
                                                                                              })
                                                                           .Create();
            // StateVisible asks the window to show the soft keyboard when the dialog opens.
            // RequestFocus below puts the caret in the editor, with the text already selected.
            dlg.Window.SetSoftInputMode(SoftInput.StateVisible);
            dlg.Show();
            editor.RequestFocus();
        }

        /// <summary>
        /// Picks a photo and hands it to the preview screen as an avatar candidate; the upload
        /// itself happens in OnActivityResult. The button comes back once the preview is launched
        /// or picking is abandoned, not after the upload.
        /// </summary>
        private void OnChangeGroupPicture(object sender, EventArgs e)
        {
            ChangeGroupIcon.Enabled = false;
            // From API level 23, reading external storage is a runtime permission. Without it the
            // user sees only a warning, and the button is re-enabled so another attempt is
            // possible.
            if (OSHelpers.IsSystemVersionAtLeast(23))
            {
                if (ContextCompat.CheckSelfPermission(this,
                                                      Manifest.Permission.ReadExternalStorage) !=
                    Permission.Granted)
                {
                    UIHelpers.ShowStorageAccessWarning(this);
                    ChangeGroupIcon.Enabled = true;
                    return;
                }
            }

            Task.Run(async () =>
                     {
                         // ConfigureAwait(false) lets the continuation run on a pool thread, so
                         // every UI touch below goes through RunOnUiThread. A cancelled pick gives
                         // either a null result or an empty path, and both end the flow here.
                         var photo = await CrossMedia.Current.PickPhotoAsync().ConfigureAwait(false);
                         if (string.IsNullOrEmpty(photo?.Path))
                         {
                             RunOnUiThread(()
                                               => ChangeGroupIcon.Enabled = true);
                             return;
                         }

                         // The preview returns its result under UploadAvatarCallback.
                         // OnActivityResult expects Result.Ok and the chosen path in the FilePath
                         // extra.
                         RunOnUiThread(()
                                           => this.StartActivityForResult(new Intent(this, typeof(PreviewPhoto))
                                                                         .PutExtra("FilePath", photo.Path)
                                                                         .PutExtra("AsAvatar", true),
                                                                          UploadAvatarCallback));

                         RunOnUiThread(()
                                           => ChangeGroupIcon.Enabled = true);
                     });
        }

        /// <summary>
        /// Routes returns from the preview and from the two time pickers by request code. Each case
        /// has a when guard, so a cancelled result or a missing extra matches no case and nothing
        /// happens; other request codes are ignored as well.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum]Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                // The pattern data?.GetStringExtra(...) is string path is false for null data or a
                // missing extra, so only a real path reaches the upload.
                case UploadAvatarCallback when resultCode == Result.Ok && data?.GetStringExtra("FilePath") is string path:
                    var loading = Snackbar.Make(ChangeGroupIcon, Resource.String.snackbar_uploading,
                                                Snackbar.LengthIndefinite);
                    loading.Show();

                    Task.Run(() =>
                             {
                                 try
                                 {
                                     // The bare file name is sent alongside the stream; both are
                                     // prepared on the pool thread.
                                     string         name   = Path.GetFileName(path);
                                     FileStream     input  = File.OpenRead(path);
                                     // On success the returned AvatarUri is shown at once through
                                     // LoadGroupIcon.
                                     APIAvatarInfo  avatarInfo = WebApis.UploadChatGroupAvatarImage(input, name, group.GID,
                                                                                                    Main.Client.Uid,
                                                                                                    Main.Client.SessionKey);
                                     RunOnUiThread(()
                                                       =>
                                                   {
                                                       loading.Dismiss();
                                                       Snackbar
                                                          .Make(ChangeGroupIcon,
                                                                Resource
                                                                   .String.snackbar_chat_group_updated_successfully,
                                                                Snackbar.LengthShort).Show();
                                                       LoadGroupIcon(avatarInfo.AvatarUri);
                                                   });
                                 }
                                 catch (ChatClientException ex)
                                 {
                                     RunOnUiThread(()
                                                       =>
                                                   {
                                                       loading.Dismiss();
                                                       Snackbar.Make(ChangeGroupIcon, ex.Message, Snackbar.LengthShort)
                                                               .Show();
                                                   });
                                 }
                                 catch (Exception ex)
                                 {
                                     // Any exception other than ChatClientException, such as a
                                     // failure to open the file, is logged and reported to the
                                     // user as an invalid file.
                                     Logger?.Error(ex);
                                     RunOnUiThread(()
                                                       =>
                                                   {
                                                       loading.Dismiss();
                                                       Snackbar
                                                          .Make(ChangeGroupIcon,
                                                                Resource
                                                                   .String.snackbar_selected_file_is_invalid,
                                                                Snackbar.LengthShort).Show();
                                                   });
                                 }
                             });
                    break;
                // The picker's long is read as DateTime ticks, and only the hour and minute are
                // kept. For example, a value for 22:30:45 becomes a dndStarts of 22:30:00.
                case DNDStartCallback when resultCode == Result.Ok && data?.HasExtra("Start") is true:
                {
                    var from = new DateTime(data.GetLongExtra("Start", 0L));
                    // dndStarts is assigned before the request, so the new start is kept even if
                    // the server call fails; only the title redraw is skipped in that case.
                    dndStarts = new TimeSpan(from.Hour, from.Minute, 0);
                    Task.Run(() =>
                             {
                                 try
                                 {
                                     // Pairs the new start with the current end and converts both
                                     // with Helpers.TimeSpanToUtc into the window form that
                                     // ChatGroupSetMuted takes.
                                     var time =
                                         Helpers.TimeSpanToUtc(dndStarts,
                                                               dndEnds);
                                     // Sends the notification switch's current state along with
                                     // the window, so picking a time does not change whether push
                                     // is disabled.
                                     WebApis.ChatGroupSetMuted(group.GID, prefNotification.SwitchWidget.Checked,
                                                               time, Main.Client.Uid, Main.Client.SessionKey);

                                     // Redraws the title, which also rebuilds the clickable spans
                                     // so they carry the new times.
                                     RunOnUiThread(UpdateDNDTime);
                                 }
                                 catch (ChatClientException ex)
                                 {
                                     RunOnUiThread(()
                                                       =>
                                                   {
                                                       Snackbar
                                                          .Make(GroupDNDOption, ex.Message,
                                                                Snackbar.LengthShort)
                                                          .Show();
                                                   });
                                 }
                                 catch (Exception ex)
                                 {
                                     Logger?.Error(ex);
                                     RunOnUiThread(()
                                                       =>
                                                   {
                                                       Snackbar
                                                          .Make(GroupDNDOption,
                                                                Resource
                                                                   .String
                                                                   .snackbar_unable_to_update_preferences,
                                                                Snackbar.LengthShort)
                                                          .Show();
                                                   });
                                 }
                             });
                    break;
                }
                // Mirrors the start case for the end time. The end picker's result is also read
                // from the extra named Start.
                case DNDEndCallback when resultCode == Result.Ok && data?.HasExtra("Start") is true:
                {
                    var to = new DateTime(data.GetLongExtra("Start", 0L));
                    // Hour and minute only, as in the start case. For example, a pick of 07:15
                    // gives a dndEnds of 07:15:00.
                    dndEnds = new TimeSpan(to.Hour, to.Minute, 0);
                    Task.Run(() =>
                             {
                                 try
                                 {
                                     // Pairs the current start with the new end before sending.
                                     var time =
                                         Helpers.TimeSpanToUtc(dndStarts,
                                                               dndEnds);
                                     WebApis.ChatGroupSetMuted(group.GID, prefNotification.SwitchWidget.Checked,
                                                               time, Main.Client.Uid, Main.Client.SessionKey);

                                     RunOnUiThread(UpdateDNDTime);
                                 }
                                 catch (ChatClientException ex)
                                 {
                                     RunOnUiThread(()
                                                       =>
                                                   {
                                                       Snackbar
                                                          .Make(GroupDNDOption, ex.Message,
                                                                Snackbar.LengthShort)
                                                          .Show();
                                                   });
                                 }
                                 catch (Exception ex)
                                 {
                                     Logger?.Error(ex);
                                     RunOnUiThread(()
                                                       =>
                                                   {
                                                       Snackbar
                                                          .Make(GroupDNDOption,
                                                                Resource
                                                                   .String
                                                                   .snackbar_unable_to_update_preferences,
                                                                Snackbar.LengthShort)
                                                          .Show();
                                                   });
                                 }
                             });

                    break;
                }
            }
        }

        /// <summary>
        /// Sets the tinted default group icon first. A null or empty URL leaves it showing, and a
        /// URL load replaces it when the image arrives.
        /// </summary>
        private void LoadGroupIcon([CanBeNull]string url)
        {
            GroupIconImage.SetImageDrawable(UIHelpers.TintVectorDrawable(this, Resource.Drawable.ic_material_group,
                                                                         Resource.Color.background_nav));
            if (string.IsNullOrEmpty(url))
                return;

            // FFImageLoading fetches the image asynchronously and applies a corner cut of size 10
            // to all corners before putting it into the image view.
            ImageService.Instance.LoadUrl(url)
                        .Transform(new CornersTransformation(10, CornerTransformType.AllCut))
                        .Into(GroupIconImage);
        }

        #endregion

        #region UI

        /// <summary>
        /// Sends the messaging-restriction switch's new state. Turning it off first clears member
        /// invisibility on the server and in the cache, because invisibility is allowed only while
        /// messaging is restricted. Both the mute row and the invisible-members row are disabled
        /// during the call, since either can change.
        /// </summary>
        private void OnToggleGroupMute(object sender, EventArgs args)
        {
            prefMute.SwitchTitle.Enabled             =
                prefMute.SwitchDescription.Enabled   =
                    prefMute.SwitchWidget.Enabled    = false;

            prefInvisibleMembers.SwitchTitle.Enabled       =
                prefInvisibleMembers.SwitchDescription.Enabled =
                    prefInvisibleMembers.SwitchWidget.Enabled  = false;

            var newState = prefMute.SwitchWidget.Checked;
            Task.Run(() =>
                     {
                         try
                         {
                             // Example: the switch goes from on to off, so invisibility is cleared
                             // first and then ChatGroupSetReject is called with false. If that
                             // second call fails, the catch restores the mute switch from the
                             // cached true while invisibility stays false.
                             if (newState == false)
                             {
                                 //client side restriction always overrides invisible member settings
                                 WebApis.ChangeMemberInvisible(group.GID, false, Main.Client.Uid,
                                                               Main.Client.SessionKey);
                                 RunOnUiThread(()
                                                   => { prefInvisibleMembers.SwitchWidget.Checked = false; });

                                 group.AreMembersInvisible = false;
                                 Main.Client.SaveGroupSafe(group);
                             }

                             // The cached restriction flag is changed only after this call
                             // succeeds, which lets the catch blocks restore the switch from it.
                             WebApis.ChatGroupSetReject(group.GID, newState, Main.Client.Uid, Main.Client.SessionKey);

                             group.IsMessagingRestricted = newState;
                             Main.Client.SaveGroupSafe(group);
                             // On success, enables or disables the invisible-members row and swaps
                             // its description to match the new restriction.
                             RunOnUiThread(()
                                               => { ToggleDependencySettings(newState); });
                         }
                         catch (ChatClientException ex)
                         {
                             RunOnUiThread(()
                                               =>
                                           {
                                               Snackbar.Make(prefMute.SwitchWidget, ex.Message, Snackbar.LengthShort)
                                                       .Show();
                                               // This revert uses the cached values rather than
                                               // flipping the switch, because the earlier step may
                                               // already have changed the invisible-members switch
                                               // and the cache.
                                               prefMute.SwitchWidget.Checked = group.IsMessagingRestricted;
                                               prefInvisibleMembers.SwitchWidget.Checked = group.AreMembersInvisible;
                                           });
                         }
                         catch (Exception ex)
                         {
                             Logger?.Error(ex);
                             RunOnUiThread(()
                                               =>
                                           {
                                               Snackbar.Make(prefMute.SwitchWidget,
                                                             Resource
                                                                .String.snackbar_unable_to_update_preferences,
                                                             Snackbar.LengthShort)
                                                       .Show();
                                               prefMute.SwitchWidget.Checked = group.IsMessagingRestricted;
                                               prefInvisibleMembers.SwitchWidget.Checked = group.AreMembersInvisible;
                                           });
                         }

                         // The mute row always comes back. The invisible-members row comes back
                         // only if the mute switch ends checked, matching
                         // ToggleDependencySettings. For example, a failed turn-off leaves mute
                         // checked, so the invisible-members row is re-enabled.
                         RunOnUiThread(()
                                           =>
                                       {
                                           prefMute.SwitchTitle.Enabled        =
                                               prefMute.SwitchDescription.Enabled =
                                                   prefMute.SwitchWidget.Enabled  = true;

                                           if (prefMute.SwitchWidget.Checked)
                                           {
                                               prefInvisibleMembers.SwitchTitle.Enabled       =
                                                   prefInvisibleMembers.SwitchDescription.Enabled =
                                                       prefInvisibleMembers.SwitchWidget.Enabled  = true;
                                           }
                                       });
                     });
        }

        /// <summary>
        /// Sends the invisible-members switch's new state and mirrors it into AreMembersInvisible
        /// on success. On failure the switch is flipped back. The row is tappable only while
        /// messaging is restricted.
        /// </summary>
        private void OnInvisibilityChanged(object sender, EventArgs args)
        {
            prefInvisibleMembers.SwitchTitle.Enabled       =
                prefInvisibleMembers.SwitchDescription.Enabled =
                    prefInvisibleMembers.SwitchWidget.Enabled  = false;

            // Captured on the UI thread; the disabled row cannot change it before the revert runs.
            var newState = prefInvisibleMembers.SwitchWidget.Checked;
            Task.Run(() =>
                     {
                         try
                         {
                             WebApis.ChangeMemberInvisible(group.GID, newState, Main.Client.Uid, Main.Client.SessionKey);
                             group.AreMembersInvisible = newState;
                             Main.Client.SaveGroupSafe(group);
                         }
                         catch (ChatClientException ex)
                         {
                             RunOnUiThread(()
                                               =>
                                           {
                                               Snackbar.Make(prefInvisibleMembers.SwitchWidget, ex.Message,
                                                             Snackbar.LengthShort)
                                                       .Show();
                                               // Flipping works as a revert because the row was
                                               // disabled since the tap, so the switch still holds
                                               // the state sent to the server.
                                               prefInvisibleMembers.SwitchWidget.Checked =
                                                   !prefInvisibleMembers.SwitchWidget.Checked; //revert
                                           });
                         }
                         catch (Exception ex)
                         {
                             Logger?.Error(ex);
                             RunOnUiThread(()
                                               =>
                                           {
                                               Snackbar.Make(prefInvisibleMembers.SwitchWidget,
                                                             Resource
                                                                .String.snackbar_unable_to_update_preferences,
                                                             Snackbar.LengthShort)
                                                       .Show();
                                               prefInvisibleMembers.SwitchWidget.Checked =
                                                   !prefInvisibleMembers.SwitchWidget.Checked; //revert
                                           });
                         }

                         RunOnUiThread(()
                                           =>
                                       {
                                           prefInvisibleMembers.SwitchTitle.Enabled       =
                                               prefInvisibleMembers.SwitchDescription.Enabled =
                                                   prefInvisibleMembers.SwitchWidget.Enabled  = true;
                                       });
                     });
        }

        /// <summary>
        /// Uses the same pattern for the friending switch. The new state goes to
        /// ChangeCouldViewMemberInfo and, on success, is stored as IsFriendingRestricted and saved.
        /// </summary>
        private void OnDisableFriending(object sender, EventArgs args)
        {
            prefNoFriending.SwitchTitle.Enabled       =
                prefNoFriending.SwitchDescription.Enabled =
                    prefNoFriending.SwitchWidget.Enabled  = false;

            var newState = prefNoFriending.SwitchWidget.Checked;
            Task.Run(() =>
                     {
                         try
                         {
                             WebApis.ChangeCouldViewMemberInfo(group.GID, newState, Main.Client.Uid,
                                                               Main.Client.SessionKey);
                             group.IsFriendingRestricted = newState;
                             Main.Client.SaveGroupSafe(group);
                         }
                         catch (ChatClientException ex)
                         {
                             RunOnUiThread(()
                                               =>
                                           {
                                               Snackbar.Make(prefNoFriending.SwitchWidget, ex.Message,
                                                             Snackbar.LengthShort)
                                                       .Show();
                                               // Flipped back to the pre-tap state; the cached flag
                                               // was not changed on this path.
                                               prefNoFriending.SwitchWidget.Checked =
                                                   !prefNoFriending.SwitchWidget.Checked; //revert
                                           });
                         }
                         catch (Exception ex)
                         {
                             Logger?.Error(ex);
                             RunOnUiThread(()
                                               =>
                                           {
                                               Snackbar.Make(prefNoFriending.SwitchWidget,
                                                             Resource
                                                                .String.snackbar_unable_to_update_preferences,
                                                             Snackbar.LengthShort)
                                                       .Show();
                                               prefNoFriending.SwitchWidget.Checked =
                                                   !prefNoFriending.SwitchWidget.Checked; //revert
                                           });
                         }

                         RunOnUiThread(()
                                           =>
                                       {
                                           prefNoFriending.SwitchTitle.Enabled       =
                                               prefNoFriending.SwitchDescription.Enabled =
                                                   prefNoFriending.SwitchWidget.Enabled  = true;
                                       });
                     });
        }

        /// <summary>
        /// Turns push disabling on or off for the group. The request always carries a single window
        /// from 0 to 24 × 3600 × 1000 = 86,400,000, the number of milliseconds in a day, whatever
        /// dndStarts and dndEnds hold. Later time picks send the window built from those fields.
        /// </summary>
        private void OnManageGroupNotifications(object sender, EventArgs e)
        {
            prefNotification.SwitchTitle.Enabled       =
            prefNotification.SwitchDescription.Enabled =
            prefNotification.SwitchWidget.Enabled      = false;

            var newState = prefNotification.SwitchWidget.Checked;
            Task.Run(() =>
                     {
                         try
                         {
                             WebApis.ChatGroupSetMuted(group.GID, newState,
                                                       new List<Tuple<int, int>>
                                                       {
                                                           Tuple.Create(0, 24 * 3600 * 1000)
                                                       }, Main.Client.Uid,
                                                       Main.Client.SessionKey);

                             // When turned off, the title goes back to the plain resource text
                             // with no spans. When turned on, UpdateDNDTime draws the current
                             // window with clickable times.
                             if (newState == false)
                             {
                                 RunOnUiThread(()
                                                   =>
                                               {
                                                   prefNotification.SwitchTitle
                                                                   .SetText(Resource.String
                                                                                    .msg_skip_notification_of_group_for_a_time);
                                               });
                             }
                             else
                                 RunOnUiThread(UpdateDNDTime);
                         }
                         catch (ChatClientException ex)
                         {
                             RunOnUiThread(()
                                               =>
                                           {
                                               Snackbar.Make(prefNotification.SwitchWidget, ex.Message,
                                                             Snackbar.LengthShort)
                                                       .Show();

                                               // Flipped back; the switch was disabled since the
                                               // tap, so this restores the pre-tap state.
                                               prefNotification.SwitchWidget.Checked =
                                                   !prefNotification.SwitchWidget.Checked; //revert
                                           });
                         }
                         catch (Exception ex)
                         {
                             Logger?.Error(ex);
                             RunOnUiThread(()
                                               =>
                                           {
                                               Snackbar.Make(prefNotification.SwitchWidget,
                                                             Resource
                                                                .String
                                                                .snackbar_unable_to_update_preferences,
                                                             Snackbar.LengthShort)
                                                       .Show();

                                               prefNotification.SwitchWidget.Checked =
                                                   !prefNotification.SwitchWidget.Checked; //revert
                                           });
                         }

                         RunOnUiThread(()
                                           =>
                                       {
                                           prefNotification.SwitchTitle.Enabled       =
                                           prefNotification.SwitchDescription.Enabled =
                                           prefNotification.SwitchWidget.Enabled      = true;
                                       });
                     });
        }

        /// <summary>
        /// Enables or disables every editable control according to admin status, and shows the
        /// admin note only when the controls are disabled. The invisible-members row is only ever
        /// disabled here, never enabled, so for admins it keeps the state that
        /// ToggleDependencySettings gave it.
        /// </summary>
        private void ToggleControls(bool isEnabled)
        {
            ChangeGroupName.Enabled    = isEnabled;
            ChangeGroupIcon.Enabled    = isEnabled;

            prefNotification.SwitchTitle.Enabled       =
            prefNotification.SwitchDescription.Enabled =
            prefNotification.SwitchWidget.Enabled      = isEnabled;

            prefMute.SwitchTitle.Enabled       =
                prefMute.SwitchDescription.Enabled =
                    prefMute.SwitchWidget.Enabled  = isEnabled;

            if (!isEnabled)
            {
                prefInvisibleMembers.SwitchTitle.Enabled       =
                    prefInvisibleMembers.SwitchDescription.Enabled =
                        prefInvisibleMembers.SwitchWidget.Enabled  = false;
            }

            prefInviteOnly.SwitchTitle.Enabled       =
            prefInviteOnly.SwitchDescription.Enabled =
            prefInviteOnly.SwitchWidget.Enabled      = isEnabled;

            prefNoFriending.SwitchTitle.Enabled       =
            prefNoFriending.SwitchDescription.Enabled =
            prefNoFriending.SwitchWidget.Enabled      = isEnabled;

            // The note is visible exactly when the controls are locked.
            GroupAdminNote.Visibility = isEnabled ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// The action bar's Home item acts as a back press; all other items go to the base
        /// implementation.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Normalizes the window, then redraws the notification title as a spannable whose start
        /// and end times each open a time picker. It is called from OnCreate, after the
        /// notification switch turns on, and after each successful time change.
        /// </summary>
        private void UpdateDNDTime()
        {
            // A start equal to the end, or a span of exactly 24 hours, both collapse to
            // 00:00–00:00. For example, 00:00 to 24:00 has a difference of 24 hours and becomes
            // zero, and 08:00 to 08:00 does too.
            if (dndStarts == dndEnds || dndEnds - dndStarts == TimeSpan.FromHours(24))
                dndStarts = dndEnds = TimeSpan.Zero;

            // Otherwise an end of 24:00 is shown as 00:00. For example, 22:00 to 24:00 becomes
            // 22:00 to 00:00.
            if (dndEnds == TimeSpan.FromHours(24))
                dndEnds = TimeSpan.Zero;

            ClickableDateTimeSpan span_from;
            ClickableDateTimeSpan span_to;
            // CreateMutePickerSpan returns the formatted text and hands back the two span objects
            // through out parameters so click handlers can be attached. Each call creates new
            // spans, so handlers from an earlier redraw leave with the replaced text.
            prefNotification.SwitchTitle.SetText(
                SpanHelpers.CreateMutePickerSpan(this, dndStarts, dndEnds, out span_from, out span_to),
                TextView.BufferType.Spannable);
            // The handler reads dndStarts when tapped, not when attached, so the picker opens at
            // the latest start. Its result returns under DNDStartCallback.
            span_from.Click += (sender, args) =>
                               {
                                   // Shows only the time picker, with no date range, preset to the
                                   // current start hour and minute.
                                   var options = new SublimeOptions().SetAnimateLayoutChanges(true)
                                                                     .SetPickerToShow(SublimeOptions.Picker.TimePicker)
                                                                     .SetDisplayOptions(SublimeOptions.DisplayOptions
                                                                                                      .DisplayTime)
                                                                     .SetCanPickDateRange(false)
                                                                     .SetTimeParams(dndStarts.Hours,
                                                                                    dndStarts.Minutes, true);
                                   this.StartActivityForResult(new Intent(this, typeof(DateTimePicker))
                                                              .PutExtra("Options", (IParcelable)options), DNDStartCallback);
                               };

            // Same as the start span but preset from dndEnds, returning under DNDEndCallback.
            span_to.Click += (sender, args) =>
                             {
                                 var options = new SublimeOptions().SetAnimateLayoutChanges(true)
                                                                   .SetPickerToShow(SublimeOptions.Picker.TimePicker)
                                                                   .SetDisplayOptions(SublimeOptions.DisplayOptions.DisplayTime)
                                                                   .SetCanPickDateRange(false)
                                                                   .SetTimeParams(dndEnds.Hours, dndEnds.Minutes,
                                                                                  true);
                                 this.StartActivityForResult(new Intent(this, typeof(DateTimePicker))
                                                            .PutExtra("Options", (IParcelable)options), DNDEndCallback);
                             };
        }

        /// <summary>
        /// The invisible-members title and switch follow messaging restriction. The description
        /// swaps between the normal explanation and a notice about group policy changes. The
        /// description's Enabled state is not changed here.
        /// </summary>
        private void ToggleDependencySettings(bool isMessagingRestricted)
        {
            prefInvisibleMembers.SwitchTitle.Enabled = isMessagingRestricted;
            prefInvisibleMembers.SwitchDescription.SetText(isMessagingRestricted
                                                               ? Resource.String.msg_hide_members_info_description
                                                               : Resource.String
                                                                         .prompt_desc_may_not_preserved_after_group_policy_changed);
            prefInvisibleMembers.SwitchWidget.Enabled = isMessagingRestricted;
        }

        #endregion
    }
}
