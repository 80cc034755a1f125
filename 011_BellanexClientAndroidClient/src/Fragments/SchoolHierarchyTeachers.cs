/*
 * Shows the teachers of one school as a sectioned, searchable list with pull-to-refresh, and lets
 * the user act on a teacher through a popup menu. The school is loaded from the hosting activity's
 * "ID" extra when the fragment sits in SchoolOverview, and OnCreateView wires up the table,
 * adapter, fast scroller, refresher and empty view. Refresh runs through Task.Run from OnResume,
 * from pull-to-refresh and after a successful admin change or removal. It fetches the teachers,
 * attaches cached section headers, sorts them and posts the list to the adapter on the UI thread.
 * It also recomputes isAdmin, which OnItemClick reads to decide which menu entries to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AccessPoint.API.V1;
using AccessPoint.API.V1.Models;
using Android.Content;
using Android.Net;
using Binding;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Implementations;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Utilities;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Helpers;
using DavideSteduto.FlexibleAdapter.Items;
using Java.Lang;
using NLog;
using Android.Support.V4.App;
using Android.Support.V7.View;
using Android.Support.V7.View.Menu;
using Android.Support.V7.Widget;
using Android.Support.Design.Widget;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.Models.Common;
using Bellanex.Interfaces;
using SUserInfo = Bellanex.Client.AndroidClient.Activities.UserInfo;

namespace Bellanex.Client.AndroidClient.Fragments
{
    /// <summary>
    /// The fragment is its own item-click listener for the adapter and its own search-text
    /// listener, so taps and typed queries both arrive here.
    /// </summary>
    public class SchoolHierarchyTeachers : Android.Support.V4.App.Fragment, FlexibleAdapter.IOnItemClickListener, Android.Support.V7.Widget.SearchView.IOnQueryTextListener
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private generic_reloadable_table R;
        private FlexibleAdapter adapter;
        private SmoothScrollLinearLayoutManager layoutManager;
        /// <summary>
        /// Set only in OnActivityCreated, and only when the host is SchoolOverview; Refresh and the
        /// menu actions all read SchooldID from it.
        /// </summary>
        private School school;
        /// <summary>
        /// Whether the signed-in user administers this school, recomputed on each successful
        /// Refresh; until then it is false, so OnItemClick hides the promote and remove entries.
        /// </summary>
        private bool isAdmin;
        /// <summary>
        /// Header items keyed by section character, where '@' marks the admins section; kept across
        /// refreshes so each section reuses the same header instance.
        /// </summary>
        private Dictionary<char, AbstractHeaderItem> sectionHeaders;

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (!(Activity is Activities.SchoolOverview))
            {
                return;
            }

            // -1 is the fallback when the intent carries no "ID" extra.
            var schoolId = Activity.Intent.GetLongExtra("ID", -1);

            this.school = Main.Client.GetSchool(schoolId);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_school_hierarchy_teachers, container, false);

            this.R = new generic_reloadable_table(view);

            this.adapter = new FastScrollableAdapter(null, this);
            // With a cache size of 0 the RecyclerView keeps no off-screen views aside, so rows
            // scrolled back into view are bound again.
            this.R.ReloadableTable.SetItemViewCacheSize(0);
            this.adapter.SetAnimationOnForwardScrolling(true);

            this.layoutManager = new SmoothScrollLinearLayoutManager(Activity);
            this.R.ReloadableTable.SetLayoutManager(this.layoutManager);

            this.R.ReloadableTable.SetAdapter(this.adapter);
            this.R.ReloadableTable.AddItemDecoration(new FlexibleItemDecoration(this.Activity)
                .WithDefaultDivider(new Integer(Resource.Drawable.divider_with_left_padding)));
            this.R.ReloadableRefresher.SetColorSchemeResources(
                Resource.Color.colorPrimary);
            this.R.ReloadableRefresher.Refresh += (sender, args) =>
            {
                // The pull gesture has already turned the spinner on; Refresh runs on the thread
                // pool and posts its UI changes back itself.
                Task.Run(async () => await this.Refresh());
            };
            this.adapter.SetFastScroller(R.fast_scroller);
            // Links the adapter to the display_for_no_content layout so that layout can stand in
            // for an empty list.
            EmptyViewHelper.Create(this.adapter, view.FindViewById<RelativeLayout>(Resource.Id.display_for_no_content));
            // Created with the view rather than in Refresh, so headers survive reloads but start
            // fresh when the view is rebuilt.
            this.sectionHeaders = new Dictionary<char, AbstractHeaderItem>();

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Reloads on every resume, so the list also picks up changes made in activities opened
            // from the popup menu.
            Task.Run(async () => await this.Refresh());
        }

        private async Task Refresh()
        {
            // While a search filter is active, a reload is skipped so the filtered list is not
            // replaced, and the spinner is switched off; the refresher is also disabled during
            // filtering by OnQueryTextChange.
            if (this.adapter.IsFiltering)
            {
                Activity.RunOnUiThread(() => this.R.ReloadableRefresher.Refreshing = false);
                return;
            }

            // Only switches the spinner on if it is not already spinning, since a pull gesture
            // turns it on before Refresh starts.
            Activity.RunOnUiThread(() => { if (!this.R.ReloadableRefresher.Refreshing) this.R.ReloadableRefresher.Refreshing = true; });

            try
            {
                var users = await Main.Client.GetSchoolTeachers(this.school.SchooldID).ConfigureAwait(true);
                // Only users whose Uid is above 99999 are listed: 100000 is kept, 99999 is
                // dropped.
                var resultList = (from x in users where x.Uid > 99999 select new TeacherItem(x)
                ).Select(x =>
                {
                    // The lock's body is the whole if/else below, guarding the shared header
                    // dictionary, because OnResume, pull-to-refresh and the admin actions can each
                    // start a Refresh at the same time.
                    lock (this.sectionHeaders)
                    if (x.IsAdmin)
                    {
                        if (!this.sectionHeaders.TryGetValue('@', out var sectionHeader))
                        {
                            sectionHeader = new SimpleHeaderItem(this.GetString(Resource.String.header_admins_section_title));
                            this.sectionHeaders.Add('@', sectionHeader);
                        }
                        x.Header = sectionHeader;
                    }
                    else if ((x.PhoneticName?.Length ?? 0) > 0)
                    {
                        // Non-admins are grouped by the first character of PhoneticName; for
                        // example "Li" and "Lu" share one "L" header.
                        if (!this.sectionHeaders.TryGetValue(x.PhoneticName[0],
                            out var sectionHeader))
                        {
                            sectionHeader = new SimpleHeaderItem(x.PhoneticName[0].ToString());
                            this.sectionHeaders.Add(x.PhoneticName[0], sectionHeader);
                        }

                        x.Header = sectionHeader;
                    }

                    return x;
                }).OrderByDescending(x => x.IsAdmin).ThenBy(x => x.PhoneticName).ToList();
                // The lookup uses the unfiltered user list, so the current user is found even if
                // the Uid filter above dropped them; with no match or no role, the school's own
                // Roles are used.
                this.isAdmin = (users.FirstOrDefault(x => x.Uid == Main.Client.Uid)?.UserRoleInSchool ?? this.school.Roles)
                               .HasFlag(UserRoleInSchool.Administrator);

                Activity.RunOnUiThread(() => { this.adapter.UpdateDataSet(resultList, true); });
            }
            catch (ChatClientException exception)
            {
                // A chat-client failure triggers a reconnect before its message is shown.
                Main.Client.ReConnect(false);
                Activity.RunOnUiThread(() => { Snackbar.Make(this.R.ReloadableRefresher, exception.Message, Snackbar.LengthShort).Show(); });
            }
            catch (System.Exception ex)
            {
                Logger?.Error(ex);
                Activity.RunOnUiThread(() => { Snackbar.Make(this.R.ReloadableRefresher, Resource.String.error_unknown, Snackbar.LengthShort).Show(); });
            }

            // Reached after success and after either caught failure, so the spinner is always
            // stopped.
            Activity.RunOnUiThread(() => { this.R.ReloadableRefresher.Refreshing = false; });
        }

        public bool OnItemClick(View view, int position)
        {
            var item = this.adapter.GetItem(position);
            if (item is TeacherItem user)
            {
                var popup = new Android.Support.V7.Widget.PopupMenu(this.Activity, view);
                popup.MenuInflater.Inflate(Resource.Menu.popup_menu_user_management, popup.Menu);
                // The same menu entry toggles: it reads "demote" for a teacher who is already an
                // admin and "promote" otherwise.
                popup.Menu.FindItem(Resource.Id.user_info_promote_admin).SetTitle(user.IsAdmin
                    ? Resource.String.user_info_demote_admin
                    : Resource.String.user_info_promote_admin);
                if (!this.isAdmin)
                {
                    popup.Menu.FindItem(Resource.Id.user_info_promote_admin).SetVisible(false);
                    popup.Menu.FindItem(Resource.Id.user_info_remove).SetVisible(false);
                }

                // The promote/demote entry is hidden for the user's own row, so nobody can change
                // their own admin role here.
                if (user.UserId == Main.Client.Uid)
                {
                    popup.Menu.FindItem(Resource.Id.user_info_promote_admin).SetVisible(false);
                }

                if (string.IsNullOrEmpty(user.MobileNumber))
                {
                    popup.Menu.FindItem(Resource.Id.user_info_phone).SetVisible(false);
                }
                
                popup.MenuItemClick += (sender, args) =>
                {
                    switch (args.Item.ItemId)
                    {
                        case Resource.Id.user_info_check_out:
                            this.StartActivity(new Intent(this.Activity, typeof(SUserInfo))
                                .PutExtra("ID", user.UserId).PutExtra("Voucher", this.school.SchooldID).PutExtra("VoucherType", 2));
                            break;
                        case Resource.Id.user_info_chat:
                            this.StartActivity(new Intent(this.Activity, typeof(Activities.Chat))
                                .PutExtra("ID", user.UserId).PutExtra("Type", (int)UidType.User).PutExtra("Voucher", this.school.SchooldID));
                            break;
                        case Resource.Id.user_info_phone:
                            this.CallPhoneNumber(user.MobileNumber);
                            break;
                        case Resource.Id.user_info_promote_admin:
                            // Passing the negated flag makes the action a toggle: an admin is
                            // demoted, anyone else is promoted.
                            this.PromoteSchoolMember(user.UserId, !user.IsAdmin);
                            break;
                        case Resource.Id.user_info_remove:
                            this.RemoveTeacher(user.UserId);
                            break;
                        case Resource.Id.user_info_report:
                            break;
                    }
                };
                if (popup.Menu.Size() != 0)
                {
                    var helper = new MenuPopupHelper(this.Activity, (MenuBuilder) popup.Menu, view);
                    helper.SetForceShowIcon(true);
                    helper.Show();
                }
            }

            // Returning false leaves the click unconsumed for the adapter.
            return false;
        }

        /// <summary>
        /// Runs the removal on the thread pool and reloads the list only if the server call
        /// succeeds; API errors show their translated text and any other failure shows a generic
        /// error.
        /// </summary>
        private void RemoveTeacher(long userId)
        {
            Task.Run(async () =>
            {
                try
                {
                    await Main.Client.AccessPointClient.School.RemoveTeacherAsync(this.school.SchooldID, userId)
                        .ConfigureAwait(false);
                    // Refresh marshals its own UI work, so it may continue on the pool thread
                    // here.
                    await this.Refresh().ConfigureAwait(false);
                }
                catch (APICommonException exception)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Snackbar.Make(this.R.ReloadableRefresher, exception.TranslateError(),
                            Snackbar.LengthShort).Show();
                    });
                }
                catch (ChatClientException exception)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Snackbar.Make(this.R.ReloadableRefresher, exception.Message,
                            Snackbar.LengthShort).Show();
                    });
                }
                catch
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Snackbar.Make(this.R.ReloadableRefresher, Resource.String.error_unknown,
                            Snackbar.LengthShort).Show();
                    });
                }
            });
        }

        /// <summary>
        /// When isPromotion is true the user is added as a school admin, otherwise removed, and the
        /// list is then reloaded so headers and the menu title follow the new role.
        /// </summary>
        private void PromoteSchoolMember(long userId, bool isPromotion)
        {
            Task.Run(async () =>
            {
                try
                {
                    if (isPromotion)
                        await Main.Client.AccessPointClient.School.AddAdminAsync(this.school.SchooldID, userId)
                            .ConfigureAwait(false);
                    else
                        await Main.Client.AccessPointClient.School.RemoveAdminAsync(this.school.SchooldID, userId)
                            .ConfigureAwait(false);
                    await this.Refresh().ConfigureAwait(false);
                }
                catch (APICommonException exception)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Snackbar.Make(this.R.ReloadableRefresher, exception.TranslateError(),
                            Snackbar.LengthShort).Show();
                    });
                }
                catch (ChatClientException exception)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Snackbar.Make(this.R.ReloadableRefresher, exception.Message,
                            Snackbar.LengthShort).Show();
                    });
                }
                catch
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Snackbar.Make(this.R.ReloadableRefresher, Resource.String.error_unknown,
                            Snackbar.LengthShort).Show();
                    });
                }
            });
        }

        /// <summary>
        /// Spaces are stripped and "+86" is put in front, so "123 4567" becomes "tel:+861234567";
        /// ActionView with a tel: URI opens the dialer without placing the call.
        /// </summary>
        private void CallPhoneNumber(string number)
        {
            // Use format with "tel:" and phoneNumber created is
            // stored in call variable
            var call = new Intent(Intent.ActionView).SetData(
                Android.Net.Uri.Parse("tel:+86" + number.Replace(@" ", string.Empty)));

            // Start the activity
            ActivityHelpers.SafeStartActivity(this.Activity, call, this.GetString(Resource.String.error_may_not_supported));
        }

        /// <summary>
        /// Applies a changed query to the adapter and pauses pull-to-refresh while the new filter
        /// is applied, so a reload cannot replace the filtered list.
        /// </summary>
        public bool OnQueryTextChange(string newText)
        {
            var query = new Java.Lang.String(newText);
            var hasNewFilter = this.adapter.HasNewFilter(query);
            if (hasNewFilter)
            {
                this.adapter.SetFilter(query);
                // Filtering starts after a 300 ms delay, so fast typing is grouped into fewer
                // passes.
                this.adapter.FilterItems(300);
            }

            // When the text matches the current filter, for example when the same query is
            // submitted again, the refresher is enabled once more.
            this.R.ReloadableRefresher.Enabled = !hasNewFilter;
            return true;
        }

        /// <summary>
        /// Submitting behaves like typing; submitting the same text as the active filter only
        /// re-enables pull-to-refresh.
        /// </summary>
        public bool OnQueryTextSubmit(string query) => this.OnQueryTextChange(query);
    }
}
