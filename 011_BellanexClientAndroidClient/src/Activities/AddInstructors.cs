/*
 * Lets the user build a list of instructors to invite to one school, then sends them all in a
 * single request. OnCreate loads the school from the intent's id and shows three source options.
 * OnItemClick opens a picker activity for each option, and OnActivityResult turns the JSON each
 * picker returns into items in invitesAdapter. Refresh updates the note and rebuilds the menu,
 * whose confirm action appears only while the invite list has items and is enabled. The invite
 * action disables both lists and posts the invitations off the UI thread. On success a dialog
 * finishes the activity; on failure the lists are re-enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Bellanex.Client.AndroidClient.Utilities;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Items;
using DavideSteduto.FlexibleAdapter.UI;
using Java.Util;
using Newtonsoft.Json;
using Sentry;
using RecyclerView = Android.Support.V7.Widget.RecyclerView;
using CardView = Android.Support.V7.Widget.CardView;
using Space = Android.Support.V7.Widget.Space;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using ProgressBar = ZhangHai.MaterialProgressBar.MaterialProgressBar;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Bellanex.MessageTypes.Core;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Recipient = Bellanex.Client.AndroidClient.Models.Recipient;

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Attached context: <see cref="School"/>.
    /// </summary>
    [Activity(Name = "com.bellanex.android.AddInstructorsActivity", Label = "@string/app_name", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public partial class AddInstructors : AppCompatActivity, FlexibleAdapter.IOnItemClickListener,
        FlexibleAdapter.IOnItemLongClickListener
    {
        /// <summary>
        /// Source codes carried by each ExtraItem's CallbackCode and matched in OnItemClick to
        /// choose which activity to launch.
        /// </summary>
        private const int ChooseAccountContacts = 0;
        private const int ChoosePhoneContacts = 1;
        private const int EnterMobileNumber = 2;
        /// <summary>
        /// Request codes passed to StartActivityForResult and matched in OnActivityResult; each
        /// source code above is paired with one of these.
        /// </summary>
        private const int ChooseAccountContactsCallback = 5;
        private const int PickContactRequest = 8;
        private const int EnterMobileNumberCallback = 9;

        // About attaching data
        public const string ExtraSchoolId = "ID";

        /// <summary>
        /// Holds the chosen invitees, a mix of PhoneBookContact and FlexibleAdapterItems.Recipient
        /// items; its CurrentItems drive the menu, the note and the request payload.
        /// </summary>
        private FlexibleAdapter invitesAdapter;
        /// <summary>
        /// Holds the three fixed source options shown above the invite list.
        /// </summary>
        private FlexibleAdapter headersAdapter;

        /// <summary>
        /// Set once in OnCreate from the intent's school id; SchooldID is sent with the request and
        /// DisplayName labels the screen and the success dialog.
        /// </summary>
        private School school;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.create_group);

            SupportActionBar.EnableNavigableActionBar(Resource.String.add_instructors);
            SentrySdk.AddBreadcrumb("Add Instructors activity created.");

            // Anyway, bind data asap.
            school = Main.Client.GetSchool(Intent.GetLongExtra(ExtraSchoolId, -1));
            // A missing extra reads as -1. When no school is found, the error is reported and the
            // rest of setup is skipped, so neither adapter is created.
            if (school == null)
            {
                this.ReportUnrecoverableError("Cannot add instructor to school null.");
                return;
            }

            // Starts empty; items arrive only through OnActivityResult and leave only through the
            // long-click dialog.
            this.invitesAdapter = new FlexibleAdapter(null) { MItemLongClickListener = this, };

            // create option list
            CreateGroupOptionsList.SetLayoutManager(new SmoothScrollLinearLayoutManager(this));
            // The list order is the on-screen order of the three sources.
            this.headersAdapter = new FlexibleAdapter(new List<IFlexible>
            {
                new ExtraItem(Resource.Drawable.account_outline, Resource.Color.secondary_text_light_nodisable,
                    GetString(Resource.String.select_from_account_contacts), ChooseAccountContacts),
                new ExtraItem(Resource.Drawable.contacts, Resource.Color.secondary_text_light_nodisable,
                    GetString(Resource.String.select_from_device_contacts), ChoosePhoneContacts),
                new ExtraItem(Resource.Drawable.numeric, Resource.Color.secondary_text_light_nodisable,
                    GetString(Resource.String.enter_mobile_numbers), EnterMobileNumber)
            })
            { MItemClickListener = this };
            // Clicks on these rows reach OnItemClick through the MItemClickListener set above.
            CreateGroupOptionsList.SetAdapter(this.headersAdapter);
            CreateGroupOptionsList.AddItemDecoration(new FlexibleItemDecoration(this).WithDefaultDivider());

            // Members invited with be listed below.
            CreateGroupInvitationsList.SetItemViewCacheSize(0);
            CreateGroupInvitationsList.SetLayoutManager(new SmoothScrollLinearLayoutManager(this));
            CreateGroupInvitationsList.SetAdapter(invitesAdapter);
            CreateGroupInvitationsList.AddItemDecoration(new FlexibleItemDecoration(this).WithDefaultDivider());

            // Disable group editing
            CreateGroupNameEditor.Hint = GetString(Resource.String.name_of_institution);
            // The shared layout's name field shows the school's name and is disabled so it cannot
            // be edited here.
            CreateGroupNameEditor.EditText.Text = school.DisplayName;
            CreateGroupNameEditor.Enabled = false;
        }
        protected override void OnDestroy()
        {
            SentrySdk.AddBreadcrumb("Add Instructors activity destroyed.");
            base.OnDestroy();
        }

        /// <summary>
        /// Create option menu on the top-right conner.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The confirm menu is inflated only when there is something to send and no send is
            // running. Refresh and the send path call InvalidateOptionsMenu so this check runs
            // again. The add_a_group entry from the shared menu is hidden.
            if (invitesAdapter.CurrentItems.Count > 0 && CreateGroupInvitationsList.Enabled)
            {
                MenuInflater.Inflate(Resource.Menu.confirm_menu, menu);
                menu.FindItem(Resource.Id.add_a_group).SetVisible(false);
            }
            return true;
        }


        /// <summary>
        /// Send confirmation.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.invite: // Sent request.
                    {
                        // Ignores a second tap while a send is already in flight.
                        if (!CreateGroupInvitationsList.Enabled) return true;
                        // View appearance
                        CreateGroupOptionsList.Enabled = false;
                        // Disabling the list and rebuilding the menu removes the confirm action,
                        // since OnCreateOptionsMenu then inflates nothing.
                        CreateGroupInvitationsList.Enabled = false;
                        InvalidateOptionsMenu();

                        // Stays up until it is dismissed in one of the two completion branches
                        // below.
                        var loading = Snackbar.Make(CreateGroupInvitationsList, Resource.String.creating_group, Snackbar.LengthIndefinite);
                        loading.Show();

                        // The request runs on a pool thread; every view change after it goes
                        // through RunOnUiThread.
                        _ = Task.Run(async () =>
                        {
                            // Device and typed entries become phone-based invitations with "+86"
                            // and spaces stripped, e.g. "+86 138 0000" gives "1380000". Account
                            // entries carry their id, voucher type and voucher. Any other item
                            // type throws InvalidOperationException.
                            Models.Invitation[] invitations = invitesAdapter.CurrentItems.Cast<IFlexible>().Select(x =>
                            {
                                if (x is PhoneBookContact phoneBook)
                                    return new Models.Invitation(phoneBook.Body.Replace("+86", string.Empty).Replace(" ", string.Empty), phoneBook.Title);
                                if (x is FlexibleAdapterItems.Recipient recipient)
                                    return new Models.Invitation(recipient.Id, recipient.VoucherType, recipient.Voucher);
                                throw new InvalidOperationException();
                            }).ToArray();

                            int count;
                            try
                            {
#pragma warning disable CS0618
                                count = await ClientHelpers.AddInstructors(Main.Client, school.SchooldID, invitations);
#pragma warning restore CS0618
                            }
                            catch (Exception ex)
                            {
                                SentrySdk.CaptureException(ex);
                                RunOnUiThread(() =>
                                {
                                    // The activity may have been closed while the request ran, so
                                    // UI work is skipped in that case.
                                    if (IsDestroyed) return;

                                    loading.Dismiss();
                                    // Re-enabling the lists and rebuilding the menu brings back
                                    // the confirm action so the user can retry.
                                    CreateGroupOptionsList.Enabled = true;
                                    CreateGroupInvitationsList.Enabled = true;
                                    InvalidateOptionsMenu();
                                    Snackbar.Make(CreateGroupInvitationsList, ex.Message, Snackbar.LengthLong).Show();
                                });
                                return;
                            }

                            RunOnUiThread(() =>
                            {
                                if (IsDestroyed) return;

                                loading.Dismiss();

                                // The dialog cannot be cancelled, so OK is the only way out, and
                                // it finishes the activity. The message falls back to a generic
                                // institution label when the school name is null.
                                new AlertDialog.Builder(this)
                                    .SetCancelable(false)
                                    .SetIcon(Resource.Mipmap.ic_launcher)
                                    .SetTitle(Resource.String.group_created)
                                    .SetMessage(GetString(Resource.String.instructors_added, count, school?.DisplayName ?? GetString(Resource.String.institution)))
                                    .SetPositiveButton(Resource.String.ok, (sender, args) => { Finish(); })
                                    .Show();
                            });
                        });
                    }
                    return true;
                // The action bar's up arrow behaves like the back button.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Holding user invited iID.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Each case checks for an OK result and its expected JSON extra before reading it;
            // otherwise the list is left unchanged.
            switch (requestCode)
            {
                case ChooseAccountContactsCallback:
                    if (resultCode != Result.Ok || !(data?.HasExtra("Recipients") ?? false)) break;

                    RunOnUiThread(() =>
                        {
                            var recipientsJson = data.GetStringExtra("Recipients");
                            // A JSON "null" deserializes to null, which shows an error snackbar
                            // instead of adding items.
                            var recipients = JsonConvert.DeserializeObject<List<Recipient>>(recipientsJson);

                            if (recipients == null)
                            {
                                Snackbar.Make(CreateGroupOptionsList, Resource.String.error_select_recipients, Snackbar.LengthLong)
                                    .Show();
                                return;
                            }

                            foreach (var r in recipients)
                            {
                                var item = new FlexibleAdapterItems.Recipient(r, false);
                                // Account recipients are added only when the adapter does not
                                // already contain an equal item, so picking the same account twice
                                // keeps one entry. The phone-based cases below add items without
                                // this check.
                                if (!invitesAdapter.Contains(item))
                                    invitesAdapter.AddItem(item);
                            }
                            Refresh();
                        });
                    break;

                case PickContactRequest:
                    // SelectedRecipientsJson == phoneNumbers of selected contacts in PhoneBook.
                    if (resultCode != Result.Ok || data?.HasExtra("PhoneBookContacts") != true) return;
                    foreach (var recipient in JsonConvert.DeserializeObject<IList<Recipient>>(data.GetStringExtra("PhoneBookContacts")))
                    {
                        // Spaces are removed from each number before it is stored.
                        invitesAdapter.AddItem(new PhoneBookContact(recipient.Name, recipient.Phone.Replace(" ", string.Empty), false));
                    }
                    Refresh();
                    break;

                case EnterMobileNumberCallback:
                    if (resultCode != Result.Ok || !(data?.HasExtra("Contacts") ?? false)) break;
                    // Typed numbers have no name, so null is passed where a device contact
                    // supplies one.
                    foreach (var s in JsonConvert.DeserializeObject<List<string>>(data.GetStringExtra("Contacts")))
                    {
                        var mobile = s.Replace(" ", string.Empty);
                        invitesAdapter.AddItem(new PhoneBookContact(null, mobile, false));
                    }
                    Refresh();
                    break;
            }
        }


        private void Refresh()
        {
            // The note switches between the empty-list hint and the warning shown once members are
            // present. The menu is rebuilt so the confirm action follows the item count.
            CreateGroupNote.Text = invitesAdapter.CurrentItems.Count == 0 ? GetString(Resource.String.no_members_added_note) : GetString(Resource.String.warning_of_group_created);
            InvalidateOptionsMenu();
        }

        /// <summary>
        /// Removes hyphens, then "+86", then spaces, e.g. "+86 138-0000" becomes "+86 1380000",
        /// then " 1380000", then "1380000".
        /// </summary>
        private string SanitizeNumber(string mobile) => mobile.Replace("-", string.Empty).Replace("+86", string.Empty).Replace(" ", string.Empty);

        /// <summary>
        /// FlexibleAdapter.IOnItemClickListener
        /// </summary>
        public bool OnItemClick(View view, int position)
        {
            // Only ExtraItem rows act; any other row returns false.
            if (!(headersAdapter.GetItem(position) is ExtraItem item)) return false; // Non-clickable header

            // Each source opens its picker with the request code that OnActivityResult matches;
            // the method returns false in every case.
            switch (item.CallbackCode)
            {
                case ChooseAccountContacts:
                    {
                        var intent = new Intent(this, typeof(SelectRecipients)).PutExtra("ContactsOnly", true);
                        StartActivityForResult(intent, ChooseAccountContactsCallback);
                        return false;
                    }

                case ChoosePhoneContacts:
                    {
                        var intent = new Intent(this, typeof(SelectPhoneContacts));
                        StartActivityForResult(intent, PickContactRequest);
                        return false;
                    }

                case EnterMobileNumber:
                    {
                        var intent = new Intent(this, typeof(Dialer));
                        StartActivityForResult(intent, EnterMobileNumberCallback);
                        return false;
                    }
            }

            return false;
        }

        /// <summary>
        /// FlexibleAdapter.IOnItemLongClickListener
        /// </summary>
        public void OnItemLongClick(int position)
        {
            var raw = invitesAdapter.GetItem(position);

            // Long-pressing an invitee asks for confirmation, and on OK removes the item at the
            // position captured when the dialog opened. Device and typed entries are identified by
            // their number, account entries by their name, and any other item type gets no dialog.
            if (raw is PhoneBookContact deviceContact)
            {
                new AlertDialog.Builder(this)
                    .SetCancelable(false)
                    .SetIcon(Resource.Mipmap.ic_launcher)
                    .SetTitle(Resource.String.text_confirmation)
                    .SetMessage(GetString(Resource.String.confirm_reset_contact_instructors, deviceContact.Body))
                    .SetPositiveButton(Resource.String.ok, (a, eventArgs) => invitesAdapter.RemoveItem(position))
                    .SetNegativeButton(Resource.String.cancel, (a, eventArgs) => { })
                    .Show();

                return;
            }

            if (raw is FlexibleAdapterItems.Recipient account)
            {
                new AlertDialog.Builder(this)
                    .SetCancelable(false)
                    .SetIcon(Resource.Mipmap.ic_launcher)
                    .SetTitle(Resource.String.text_confirmation)
                    .SetMessage(GetString(Resource.String.confirm_reset_account_instructors, account.Name))
                    .SetPositiveButton(Resource.String.ok, (a, eventArgs) => invitesAdapter.RemoveItem(position))
                    .SetNegativeButton(Resource.String.cancel, (a, eventArgs) => { })
                    .Show();
            }
        }
    }
}
