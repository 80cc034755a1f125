/*
 * Lets the user put together a list of people and then either create a new chat group from it or
 * add them to an existing group. A launch intent with the add-only flag and a group id puts the
 * screen in add mode by loading that group into Group. Otherwise Group stays null until a group is
 * created. The four option rows each open a chooser activity, and OnActivityResult merges what
 * each chooser returns into _recipients. Refresh then rebuilds the invitation list from
 * _recipients. The Done menu item sends the list to the server on a background task and reports
 * the result on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AccessPoint.API.Models;
using AccessPoint.API.V1.Models;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Models;
using Recipient = Bellanex.Client.AndroidClient.Models.Recipient;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Interfaces;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Items;
using Newtonsoft.Json;
using NLog;
using static Bellanex.ChatClient.ChatClient;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Name = "com.bellanex.android.CreateGroupActivity", Label = "@string/app_name",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public partial class CreateGroup : AppCompatActivity, FlexibleAdapter.IOnItemClickListener, FlexibleAdapter.IOnItemLongClickListener
    {
        /// <summary>
        /// Intent extra keys. ExtraGroupId is also put on the intent that opens Chat after a group
        /// is created.
        /// </summary>
        public const string ExtraAddMembersOnly = "AddOnly";
        public const string ExtraGroupId = "ID";
        /// <summary>
        /// Ids handed to the option items. OnItemClick goes by row position, not by these ids.
        /// </summary>
        private const int ChooseAccountContacts = 0;
        private const int ChooseTeachers = 1;
        private const int ChoosePhoneContacts = 2;
        private const int EnterMobileNumber = 3;

        /// <summary>
        /// Request codes passed to StartActivityForResult, so OnActivityResult can tell which
        /// chooser returned.
        /// </summary>
        private const int ChooseAccountContactsCallback = 5;
        private const int ChooseSchoolCallback = 6;
        private const int ChooseTeacherCallback = 7;
        private const int PickContactRequest = 8;
        private const int EnterMobileNumberCallback = 9;

        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Adapter for the invitation list. Refresh replaces its whole data set from _recipients,
        /// in the same order.
        /// </summary>
        private FlexibleAdapter _adapter;
        /// <summary>
        /// The pending members. Items are added by OnActivityResult, often from Task.Run threads,
        /// and removed by the long-click dialog. The adapter shows them in this order, so a list
        /// position is also an index into this list.
        /// </summary>
        private List<Recipient> _recipients;
        /// <summary>
        /// Null means create mode. It is set from the local cache in add mode, or from the server's
        /// reply once CreateGeneralGroup succeeds. OnOptionsItemSelected picks the action by
        /// checking it for null.
        /// </summary>
        private ChatGroupInfo Group;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.create_group);

            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.CreateChatGroup);

            // In add mode the group must already be in the local cache. A missing id falls back to
            // -1, which then takes the null path below.
            var isAddMembersOnly = Intent.GetBooleanExtra(ExtraAddMembersOnly, false);
            if (isAddMembersOnly)
            {
                Group = Main.Client.GetChatGroupInfoFromLocalCache(Intent.GetLongExtra(ExtraGroupId, -1));

                if (Group == null)
                {
                    // Returns before any adapter is set up, so the rest of OnCreate does not run
                    // for an unusable group.
                    UIHelpers.ReportUnrecoverableError(this, "Cannot add member to group null.");
                    return;
                }
            }

            _adapter = new FlexibleAdapter(null) { MItemLongClickListener = this };
            _recipients = new List<Recipient>();

            CreateGroupOptionsList.SetLayoutManager(new SmoothScrollLinearLayoutManager(this));

            // The order of these four items matters, because OnItemClick dispatches by position: 0
            // opens account contacts, 1 schools, 2 phone contacts, 3 the number dialer.
            var optionsAdapter = new FlexibleAdapter(new List<IFlexible>
            {
                new ExtraItem(Resource.Drawable.add_contact, Resource.Drawable.add_option_circle,
                    GetString(Resource.String.PhoneContact), ChooseAccountContacts),
                new ExtraItem(Resource.Drawable.add_situation, Resource.Drawable.add_option_circle,
                    GetString(Resource.String.Situation), ChooseSchoolCallback),
                new ExtraItem(Resource.Drawable.add_phone_contacts, Resource.Drawable.add_option_circle,
                    GetString(Resource.String.MobileNumber), ChoosePhoneContacts),
                new ExtraItem(Resource.Drawable.add_qrcode, Resource.Drawable.add_option_circle,
                    GetString(Resource.String.PhoneNumberInput), EnterMobileNumber)
            }) { MItemClickListener = this };

            CreateGroupOptionsList.SetAdapter(optionsAdapter);
            CreateGroupOptionsList.AddItemDecoration(new FlexibleItemDecoration(this).WithDefaultDivider());

            // With no view cache, a row scrolled back into view is rebound from the current data
            // set instead of being reused as it was last bound.
            CreateGroupInvitationsList.SetItemViewCacheSize(0);
            CreateGroupInvitationsList.SetLayoutManager(new SmoothScrollLinearLayoutManager(this));
            CreateGroupInvitationsList.SetAdapter(_adapter);
            CreateGroupInvitationsList.AddItemDecoration(new FlexibleItemDecoration(this).WithDefaultDivider());

            if (Group == null)
                return;

            // In add mode the group's name is shown but cannot be edited, since only members are
            // being added.
            CreateGroupNameEditor.EditText.Text = Group.OriginalName;
            CreateGroupNameEditor.Enabled = false;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_done, menu);

            // The shared done menu also holds a call item, which is hidden on this screen.
            var callMenuItem = menu.FindItem(Resource.Id.menu_call);

            callMenuItem.SetVisible(false);

            // Refresh calls InvalidateOptionsMenu, which runs this method again, so the call item
            // stays hidden after every update.
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;

                // The same button creates a group or adds members, depending on whether a group
                // was loaded in OnCreate.
                case Resource.Id.menu_done:
                    if (Group == null)
                        CreateGeneralGroup();
                    else
                        AddGroupMembers();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        private void AddGroupMembers()
        {
            // The indefinite snackbar stays up until one of the result paths below dismisses it.
            var loading = Snackbar.Make(CreateGroupInvitationsList, Resource.String.AddingMemberProgressMessage,
                Snackbar.LengthIndefinite);
            loading.Show();

            Task.Run(async () =>
            {
                try
                {
                    // Every pending recipient is turned into an add-member request and sent to
                    // Group in a single call.
                    await Main.Client.AddGroupMembers(Group.GID, _recipients.Select(Recipient.ToAddMemberRequest).ToList());

                    RunOnUiThread(() =>
                    {
                        // The work finishes off the UI thread and the user may have left the
                        // screen meanwhile. Each UI callback therefore checks IsDestroyed before
                        // touching views or dialogs.
                        if (IsDestroyed)
                            return;

                        loading.Dismiss();

                        // The dialog cannot be cancelled, so the user must press OK, and OK closes
                        // this screen.
                        new AlertDialog.Builder(this)
                            .SetCancelable(false)
                            .SetIcon(Resource.Drawable.ic_launcher_mini)
                            .SetTitle(Resource.String.AddingMemberSuccessTitle)
                            .SetMessage(GetString(Resource.String.AddingMemberSuccessMessage, _recipients.Count,
                                Group?.OriginalName ?? GetString(Resource.String.ChatGroupDefaultName)))
                            .SetPositiveButton(Resource.String.GeneralOk, (sender, args) => Finish())
                            .Show();
                    });
                }
                catch (AggregateException ar)
                {
                    // Builds one line per failure. The i-th inner exception is paired with
                    // _recipients[i], so the text assumes failures come back in recipient order.
                    var details = new StringBuilder();

                    var innerExceptions = ar.InnerExceptions;
                    for (var i = 0; i < innerExceptions.Count; i++)
                    {
                        if (!(innerExceptions[i] is Exception exception))
                            continue;

                        details.Append(GetString(Resource.String.AddingMemberSuccessDetailFormat, _recipients[i].Name, exception.Message));
                    }

                    RunOnUiThread(() =>
                    {
                        if (IsDestroyed)
                            return;

                        loading.Dismiss();

                        new AlertDialog.Builder(this)
                            .SetCancelable(false)
                            .SetIcon(Resource.Drawable.ic_launcher_mini)
                            .SetTitle(Resource.String.AddingMemberFailedTitle)
                            .SetMessage(details.ToString().TrimEnd())
                            .SetPositiveButton(Resource.String.GeneralOk, (sender, args) => Finish())
                            .Show();
                    });
                }
                catch (Exception e)
                {
                    // Any other failure is logged and shown as a short generic snackbar. The
                    // screen stays open and the list is kept, so the user can try again.
                    Logger?.Error(e);

                    RunOnUiThread(() =>
                    {
                        if (IsDestroyed)
                            return;

                        loading.Dismiss();

                        Snackbar.Make(CreateGroupInvitationsList, Resource.String.AddingMemberFailedGeneralMessage, Snackbar.LengthShort).Show();
                    });
                }
            });
        }

        private void CreateGeneralGroup()
        {
            // The name is checked before the member count. A blank name only sets an inline error
            // on the field.
            if (string.IsNullOrWhiteSpace(CreateGroupNameEditor.EditText.Text))
            {
                CreateGroupNameEditor.EditText.Error = GetString(Resource.String.ErrorChatGroupNameRequired);
                return;
            }

            // The check fails both when the list is null and when it has fewer than two entries.
            // For example, with one recipient, 1 >= 2 is false, so the negated test is true and
            // the error snackbar is shown.
            if (!(_recipients?.Count >= 2))
            {
                RunOnUiThread(() =>
                {
                    if (IsDestroyed)
                        return;

                    Snackbar.Make(CreateGroupInvitationsList, Resource.String.ErrorCreateGroupWithoutMembers, Snackbar.LengthIndefinite)
                        .Show();
                });

                return;
            }

            var loading = Snackbar.Make(CreateGroupInvitationsList, Resource.String.AddingMemberProgressMessage, Snackbar.LengthIndefinite);
            loading.Show();

            Task.Run(async () =>
            {
                try
                {
                    // The name is read again inside the task, so it is whatever the field holds
                    // when the task runs.
                    var groupName = CreateGroupNameEditor.EditText.Text;
                    var recipients = _recipients.Select(Recipient.ToCreateGroupRequest).ToList();

                    // The call is synchronous here. Its result replaces Group, which the
                    // navigation and the avatar upload below both use for its GID.
                    Group = Main.Client.CreateGeneralGroup(groupName, recipients);

                    RunOnUiThread(() =>
                    {
                        if (IsDestroyed)
                            return;

                        loading.Dismiss();

                        // Opens the new group's chat and closes this screen. This is posted before
                        // the avatar work, so the user is not kept waiting for it.
                        StartActivity(new Intent(this, typeof(Chat))
                                .PutExtra(ExtraGroupId, Group.GID)
                                .PutExtra(Chat.ExtraSessionType, (int)UidType.GroupChat));
                        Finish();
                    });

                    // Generates and uploads a group avatar from a collage of the current user's
                    // avatar and each recipient's avatar that is set. Any failure here is
                    // swallowed so it cannot reach the outer catch blocks after navigation has
                    // already been posted.
                    try
                    {
                        var photos = new List<string>();

                        var operatorAvatar = Main.Client.GetMyUserInfo()?.AvatarUri;
                        if (!string.IsNullOrEmpty(operatorAvatar))
                            photos.Add(operatorAvatar);

                        foreach (var recipient in _recipients)
                        {
                            if (!string.IsNullOrEmpty(recipient.Avatar))
                                photos.Add(recipient.Avatar);
                        }

                        // The file name comes from the local time to the second and sits in the
                        // app cache directory.
                        var output = Path.Combine(CacheDir.AbsolutePath, $"{DateTime.Now:yyyyMMdd HHmmss}.png");

                        using (var avatar = await ImageGenerator.GroupAvatarFromImages(photos.ToArray()).ConfigureAwait(false))
                        using (var stream = File.Open(output, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                        {
                            // The bitmap is written as PNG at quality 100 and recycled. The stream
                            // is then rewound so the upload reads the file from its start.
                            await avatar.CompressAsync(Bitmap.CompressFormat.Png, 100, stream);
                            avatar.Recycle();

                            stream.Position = 0;

                            WebApis.UploadChatGroupAvatarImage(stream, Path.GetFileName(output), Group.GID, Main.Client.Uid,
                                Main.Client.SessionKey);
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
                catch (AggregateException ar)
                {
                    // Same per-recipient failure report as in AddGroupMembers, pairing each inner
                    // exception with the recipient at the same index.
                    var details = new StringBuilder();

                    var innerExceptions = ar.InnerExceptions;
                    for (var i = 0; i < innerExceptions.Count; i++)
                    {
                        if (!(innerExceptions[i] is Exception exception))
                            continue;

                        details.Append(GetString(Resource.String.AddingMemberSuccessDetailFormat, _recipients[i].Name, exception.Message));
                    }

                    RunOnUiThread(() =>
                    {
                        if (IsDestroyed)
                            return;

                        loading.Dismiss();

                        new AlertDialog.Builder(this)
                            .SetCancelable(false)
                            .SetIcon(Resource.Drawable.ic_launcher_mini)
                            .SetTitle(Resource.String.AddingMemberFailedTitle)
                            .SetMessage(details.ToString().TrimEnd())
                            .SetPositiveButton(Resource.String.GeneralOk, (sender, args) => Finish())
                            .Show();
                    });
                }
                catch (Exception e)
                {
                    // Logged, then a short snackbar. The screen stays open in create mode because
                    // Group was not assigned.
                    Logger?.Error(e);

                    RunOnUiThread(() =>
                    {
                        if (IsDestroyed)
                            return;

                        loading.Dismiss();

                        Snackbar.Make(CreateGroupInvitationsList, Resource.String.CreateGroupFailedMessage, Snackbar.LengthShort).Show();
                    });
                }
            });
        }


        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                // Recipients chosen from account contacts come back as JSON. Parsing and merging
                // run on a background task, and any already in the list are skipped by Recipient
                // equality.
                case ChooseAccountContactsCallback:
                    if (resultCode == Result.Ok && data != null && data.HasExtra("Recipients"))
                    {
                        Task.Run(() =>
                        {
                            var recipients = JsonConvert.DeserializeObject<List<Recipient>>(data.GetStringExtra("Recipients"));
                            if (recipients != null)
                            {
                                foreach (var recipient in recipients)
                                {
                                    if (!_recipients.Contains(recipient))
                                        _recipients.Add(recipient);
                                }

                                Refresh();
                            }
                            else
                            {
                                // A JSON payload that deserializes to null is reported with a
                                // snackbar instead of changing the list.
                                RunOnUiThread(() =>
                                {
                                    Snackbar.Make(CreateGroupOptionsList, Resource.String.SchoolInvalidError,
                                        Snackbar.LengthShort).Show();
                                });
                            }
                        });
                        return;
                    }

                    break;

                // Choosing a school is only the first step. The selected school id is passed to
                // SearchDirectory, whose result comes back under ChooseTeacherCallback.
                case ChooseSchoolCallback:
                    if (resultCode == Result.Ok)
                    {
                        if (data?.HasExtra("SelectedID") ?? false)
                        {
                            var intent = new Intent(this, typeof(SearchDirectory))
                                .PutExtra("Chooser", true)
                                .PutExtra("SchoolID", data.GetLongExtra("SelectedID", -1));

                            StartActivityForResult(intent, ChooseTeacherCallback);
                            return;
                        }
                    }

                    break;

                case ChooseTeacherCallback:
                    if (resultCode == Result.Ok)
                    {
                        // The chosen user's id comes back under the ExtraGroupId key, next to the
                        // SchoolID that was passed in.
                        if ((data?.HasExtra(ExtraGroupId) ?? false) && data.HasExtra("SchoolID"))
                        {
                            Task.Run(() =>
                            {
                                var userId = data.GetLongExtra(ExtraGroupId, -1);
                                var voucher = data.GetLongExtra("SchoolID", -1);
                                // -1 is the default when an extra is missing, so either missing
                                // value drops the result silently.
                                if (userId == -1 || voucher == -1)
                                    return;

                                // The user is recorded with the school as the relationship, and
                                // the avatar and display name are taken from the local cache.
                                var recipient = new Recipient
                                {
                                    Avatar = Main.Client.GetUserInfoFromLocalCache(userId)?.AvatarUri,
                                    Id = userId,
                                    Name = Main.Client.GetUserDisplayName(userId),
                                    Type = UidType.User,
                                    Voucher = voucher,
                                    VoucherType = APIRelationshipVia.School,
                                    IsAdmin = false
                                };

                                if (!_recipients.Contains(recipient))
                                    _recipients.Add(recipient);

                                Refresh();
                            });

                            return;
                        }
                    }

                    break;

                case PickContactRequest:
                    // Nothing happens when the result is not OK or the contacts extra is missing.
                    if (resultCode != Result.Ok || data?.HasExtra("PhoneBookContacts") != true)
                        return;

                    var selection = data.GetStringExtra("PhoneBookContacts");
                    // Every contact returned is appended directly, and the list is then refreshed
                    // on the UI thread.
                    _recipients.AddRange(JsonConvert.DeserializeObject<IList<Recipient>>(selection));
                    Refresh();
                    return;

                case EnterMobileNumberCallback:
                    if (resultCode == Result.Ok)
                    {
                        if (data?.HasExtra("Contacts") ?? false)
                        {
                            var mobileNumbers =
                                JsonConvert.DeserializeObject<List<string>>(data.GetStringExtra("Contacts"));
                            // Spaces are stripped from each number before it is stored, so "12 34
                            // 56" becomes "123456". Such a recipient carries only the phone number
                            // and the Phone relationship.
                            foreach (var number in mobileNumbers)
                            {
                                var n = number.Replace(" ", string.Empty);

                                var recipient = new Recipient
                                {
                                    VoucherType = APIRelationshipVia.Phone,
                                    Phone = n,
                                    IsAdmin = false
                                };

                                // Duplicates are judged by Recipient equality against entries
                                // already pending.
                                if (!_recipients.Contains(recipient))
                                    _recipients.Add(recipient);
                            }

                            Refresh();
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Turns each pending recipient into a list row. Phone-number recipients become phone book
        /// rows showing name and number. All others become user rows looked up in the local cache
        /// by Id. Callers may run on a background thread, so the adapter update is posted to the UI
        /// thread.
        /// </summary>
        private void Refresh()
        {
            var recipients = _recipients
                .Select(x =>
                {
                    if (x.VoucherType == APIRelationshipVia.Phone)
                        return (IFlexible)new PhoneBookContact(x.Name, x.Phone);

                    return new UserItem(Main.Client.GetUserInfoFromLocalCache(x.Id), false);
                })
                .ToList<IFlexible>();

            RunOnUiThread(() =>
            {
                _adapter.UpdateDataSet(recipients);
                // The note above the list changes between an empty-list hint and invitation text,
                // depending on whether anyone is pending.
                CreateGroupNote.Text = recipients.Count == 0 ? GetString(Resource.String.CreateChatGroupNoteForNoMember) : GetString(Resource.String.CreateChatGroupNoteForInvitations);
                // Rebuilds the menu through OnCreateOptionsMenu after the list changes.
                InvalidateOptionsMenu();
            });
        }

        private static string SanitizeNumber(string mobile)
        {
            return mobile.Replace("-", string.Empty, StringComparison.Ordinal)
                .Replace("+86", string.Empty, StringComparison.Ordinal)
                .Replace(" ", string.Empty, StringComparison.Ordinal);
        }

        #region IOnItemClickListener Members

        /// <summary>
        /// Position matches the order of the option items built in OnCreate. Positions outside 0–3
        /// report the click as unhandled.
        /// </summary>
        public bool OnItemClick(View view, int position)
        {
            switch (position)
            {
                case 0:
                    {
                        // The recipient picker is limited to contacts, and its JSON result is
                        // handled under ChooseAccountContactsCallback.
                        var intentMessage = new Intent(this, typeof(SelectRecipients))
                            .PutExtra("ContactsOnly", true);
                        StartActivityForResult(intentMessage, ChooseAccountContactsCallback);
                        return true;
                    }

                case 1:
                    {
                        var intent = new Intent(this, typeof(Schools))
                            .PutExtra("AsChooser", true);
                        StartActivityForResult(intent, ChooseSchoolCallback);
                        return true;
                    }
                case 2:
                    {
                        var intent = new Intent(this, typeof(SelectPhoneContacts));
                        StartActivityForResult(intent, PickContactRequest);
                        return true;
                    }

                case 3:
                    //enter mobile number to add to group
                    var intent2 = new Intent(this, typeof(Dialer));
                    StartActivityForResult(intent2, EnterMobileNumberCallback);
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region IOnItemLongClickListener Members

        /// <summary>
        /// Position indexes _recipients directly, which works because Refresh keeps the adapter in
        /// the same order.
        /// </summary>
        public void OnItemLongClick(int position)
        {
            var recipient = _recipients[position];

            if (recipient == null)
                return;

            string message;
            // Contact and school recipients are named by their display name from the client. Phone
            // recipients are named by their number, and any other type by its stored Name.
            switch (recipient.VoucherType)
            {
                case APIRelationshipVia.Contact:
                    message = GetString(Resource.String.RemoveFromAddingListMessageTemplate,
                        Main.Client.GetUserDisplayName(recipient.Id));
                    break;

                case APIRelationshipVia.School:
                    message = GetString(Resource.String.RemoveFromAddingListMessageTemplate,
                        Main.Client.GetUserDisplayName(recipient.Id));
                    break;

                case APIRelationshipVia.Phone:
                    message = GetString(Resource.String.RemoveFromAddingListAsContactMessageTemplate, recipient.Phone);
                    break;

                default:
                    message = recipient.Name;
                    break;
            }

            // Removal only happens when the user confirms. The dialog cannot be dismissed by
            // tapping outside, and No does nothing.
            new AlertDialog.Builder(this)
                .SetCancelable(false)
                .SetIcon(Resource.Drawable.ic_launcher_mini)
                .SetTitle(Resource.String.RemoveFromAddingList)
                .SetMessage(message)
                .SetPositiveButton(Resource.String.GeneralOk, (sender, args) =>
                {
                    // The item is removed by the position captured when the long click happened,
                    // and then the whole list is rebuilt.
                    _recipients.RemoveAt(position);
                    Refresh();
                })
                .SetNegativeButton(Resource.String.GeneralNo, (sender, args) => { })
                .Show();
        }

        #endregion
    }
}
