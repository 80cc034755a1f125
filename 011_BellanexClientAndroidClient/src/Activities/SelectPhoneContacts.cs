/*
 * Scans the device phone book for mobile numbers and lets the user check several contacts to
 * return as recipients. OnCreate builds a multi-select list and either calls Refresh straight away
 * or first asks for READ_CONTACTS, with OnRequestPermissionsResult continuing or closing the
 * screen. Refresh reads contacts and their phone rows on a worker thread, keeps numbers that match
 * the regex, sorts them and fills the adapter on the UI thread. The confirm menu item turns the
 * selected rows into Recipient objects and hands them back as JSON.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using NLog;

using Android.OS;
using Android.Views;
using Android.App;
using Android.Database;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Content;
using Android.Content.PM;
using Android.Provider;

using DavideSteduto.FlexibleAdapter.Common;
using Newtonsoft.Json;
using TinyPinyin;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Models;
using Recipient = Bellanex.Client.AndroidClient.Models.Recipient;
using Bellanex.Client.AndroidClient.Utilities;
using AccessPoint.API.Models;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Label = "@string/app_name",
              Name = "com.bellanex.android.SelectContactsActivity",
              ScreenOrientation = ScreenOrientation.Portrait)]
    public class SelectPhoneContacts : AppCompatActivity,
                                       DavideSteduto.FlexibleAdapter.FlexibleAdapter.IOnItemClickListener
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        public const string ResultContacts = "PhoneBookContacts";

        /// <summary>
        /// Request code that links the READ_CONTACTS request to its answer in
        /// OnRequestPermissionsResult.
        /// </summary>
        private const int ContactsPermissionCallback = 1000;

        /// <summary>
        /// Id of the confirm menu item added in code, matched again in OnOptionsItemSelected.
        /// </summary>
        private const int ConfirmationMenu = 100;

        private Binding.generic_reloadable_table R;

        private DavideSteduto.FlexibleAdapter.FlexibleAdapter adapter;
        /// <summary>
        /// Replaced with a new list at the start of every Refresh, then sorted and handed to the
        /// adapter.
        /// </summary>
        private List<PhoneBookContact> items;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.generic_reloadable_table);
            R = new Binding.generic_reloadable_table(this);

            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.cell_scanContacts);

            adapter = new DavideSteduto.FlexibleAdapter.FlexibleAdapter(null, this);

            R.ReloadableTable.SetItemViewCacheSize(0);

            var layoutManager = new SmoothScrollLinearLayoutManager(this);
            R.ReloadableTable.SetLayoutManager(layoutManager);
            R.ReloadableTable.SetAdapter(adapter);
            R.ReloadableTable.AddItemDecoration(new DavideSteduto.FlexibleAdapter.Common.FlexibleItemDecoration(this)
                                                                                .WithDefaultDivider());

            // Multi mode lets several rows be selected at once; SelectedPositions later holds
            // every checked row.
            adapter.Mode = DavideSteduto.FlexibleAdapter.SelectableAdapter.ActionMode.Multi;

            R.ReloadableRefresher.SetColorSchemeResources(Resource.Color.colorAccent);
            // A pull-to-refresh rescans the whole phone book.
            R.ReloadableRefresher.Refresh += (sender, args) => Refresh();

            // Without the permission the scan waits for the user's answer; otherwise it starts at
            // once.
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadContacts) != (int)Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this, new[] { Android.Manifest.Permission.ReadContacts }, ContactsPermissionCallback);
            }
            else
                Refresh();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode == ContactsPermissionCallback)
            {
                // Received permission result for contacts, start update
                if (grantResults.Length == 0 || grantResults.Any(permission => permission != Permission.Granted))
                {
                    // An empty grant array or any denial ends the flow with a dialog whose button
                    // closes the screen.
                    Logger?.Warn("READ_CONTACTS permission not acquired.");

                    new Android.Support.V7.App.AlertDialog.Builder(this)
                                   .SetCancelable(false)
                                   .SetIcon(Resource.Drawable.widget_dialog_icon)
                                   .SetTitle(Resource.String.permission_dialogTitle)
                                   .SetMessage(Resource.String.permission_contactScanningRationale)
                                   .SetPositiveButton(Resource.String.confirm_gotIt, (sender, args) => Finish())
                                   .Show();

                    return;
                }

                Refresh();
            }
            else
            {
                // Other request codes go to the base activity, since this screen handles only the
                // contacts request.
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                return;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The confirm item is always shown as a check icon in the action bar.
            menu.Add(0, ConfirmationMenu, 0, Resource.String.action_confirm)
                .SetIcon(Resource.Drawable.ic_check_white_24dp)
                .SetShowAsAction(ShowAsAction.Always);

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case ConfirmationMenu:
                    // Maps each selected position back to its PhoneBookContact, with the title
                    // becoming the name and the body the phone.
                    var results = adapter.SelectedPositions.Select(x => (PhoneBookContact)adapter.GetItem(x.IntValue())).Select(x => new Recipient
                    {
                        Name = x.Title,
                        Phone = x.Body.Replace(" ", string.Empty), // Trim extra white space chars, just in case
                        VoucherType = APIRelationshipVia.Phone,
                        IsAdmin = false
                    }).ToList();

                    // The caller gets the list as JSON under ResultContacts.
                    SetResult(Result.Ok, new Intent().PutExtra(ResultContacts, JsonConvert.SerializeObject(results)));
                    Finish();
                    return true;

                case Android.Resource.Id.Home:
                    Finish();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Keeps the row's checkbox and the adapter selection in step for each tap.
        /// </summary>
        public bool OnItemClick(View view, int position)
        {
            var holder = (RichItemHolder)R.ReloadableTable.FindViewHolderForAdapterPosition(position);

            // A tap on the checkbox itself changes its state already, so the code flips it only
            // for taps elsewhere on the row.
            if (view != holder.CheckBox)
            {
                holder.CheckBox.Checked = !holder.CheckBox.Checked;
            }

            adapter.ToggleSelection(position);

            return true;
        }

        private void Refresh()
        {
            // The spinner shows at once, and only the UI-thread callbacks below hide it again.
            R.ReloadableRefresher.Refreshing = true;

            System.Threading.Tasks.Task.Run(() =>
            {
                items = new List<PhoneBookContact>();

                // Matches an optional +86 prefix, then 1 and ten digits, e.g. "+8613800000000" or
                // "13800000000"; it is anchored only at the start.
                var phoneGrammar = new System.Text.RegularExpressions.Regex("^(\\+86)?1\\d{10}");

                // 扫描并过滤
                var contacts = ContentResolver.Query(ContactsContract.Contacts.ContentUri, null, null, null, null);
                // A null cursor makes the loop run zero times, which leads to the zero-match
                // dialog.
                while ((contacts?.MoveToNext()) ?? false)
                {
                    // A failure on one contact is logged and that contact is skipped, so the scan
                    // goes on with the rest.
                    try
                    {
                        var contactId = contacts.GetString(contacts.GetColumnIndex("_id"));
                        var hasPhoneNumber = contacts.GetString(contacts.GetColumnIndex("has_phone_number"));

                        var contactName = contacts.GetString(contacts.GetColumnIndex("display_name"));
                        if (string.IsNullOrEmpty(contactName))
                        {
                            contactName = contacts.GetString(contacts.GetColumnIndex("display_name"));
                        }

                        if (string.IsNullOrEmpty(contactName))
                        {
                            contactName = contacts.GetString(contacts.GetColumnIndex("display_name_alt"));
                        }

                        // The flag is accepted as "1" or as a string that parses to true.
                        if (hasPhoneNumber.Equals("1", StringComparison.Ordinal) || (bool.TryParse(hasPhoneNumber, out bool tmp) && tmp))
                        {
                            // 获取手机号码
                            var phones = ContentResolver.Query(ContactsContract.CommonDataKinds.Phone.ContentUri, null, "contact_id = ?", new[] { contactId }, null);
                            while (phones.MoveToNext())
                            {
                                // Reads the data4 column of each phone row; empty values are
                                // skipped before the regex check.
                                var num = phones.GetString(phones.GetColumnIndex("data4"));
                                if (!string.IsNullOrEmpty(num))
                                {
                                    // 匹配手机号码（大陆号码）
                                    if (phoneGrammar.IsMatch(num))
                                    {
                                        // One contact can add several rows, one for each matching
                                        // number.
                                        items.Add(new PhoneBookContact(contactName, num, true));
                                    }
                                }
                            }
                            phones.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger?.Error(ex, "Exception when scraping contacts.");
                    }
                }

                // When nothing matches, the refresh spinner is stopped and a dialog is shown before
                // the method returns early.
                if (items.Count == 0)
                {
                    RunOnUiThread(() =>
                    {
                        R.ReloadableRefresher.Refreshing = false;

                        ShowZeroMatchDialog();
                    });
                    return;
                }

                // Sorted by standard pinyin of the name, with "-" used for nameless entries, then
                // by number, so contacts with the same name are ordered by phone.
                items = items.OrderBy(x => string.IsNullOrEmpty(x.Title) ? "-" : PinyinConverter.ToStandardPinyin(x.Title))
                             .ThenBy(x => x.Body)
                             .ToList();

                RunOnUiThread(() =>
                {
                    try
                    {
                        // Runs on the UI thread because the adapter and refresher belong to the
                        // view; if the update throws, the error is logged and the zero-match
                        // dialog is shown.
                        adapter.UpdateDataSet(items, true);
                        R.ReloadableRefresher.Refreshing = false;
                    }
                    catch (Exception ex)
                    {
                        Logger?.Error(ex);

                        ShowZeroMatchDialog();
                    }
                });
            });

        }

        /// <summary>
        /// Tells the user no phone book contact matched; its only button closes the screen.
        /// </summary>
        private void ShowZeroMatchDialog()
        {
            new Android.Support.V7.App.AlertDialog.Builder(this)
                           .SetCancelable(false)
                           .SetIcon(Resource.Drawable.widget_dialog_icon)
                           .SetTitle(Resource.String.alert_failed)
                           .SetMessage(Resource.String.select_contactsZeroMatch)
                           .SetPositiveButton(Resource.String.confirm_gotIt, (sender, args) => Finish())
                           .Show();
        }
    }
}
