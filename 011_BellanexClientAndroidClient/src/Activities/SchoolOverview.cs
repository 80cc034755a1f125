/*
 * Shows one school's dashboard as two swipeable pages, classes and teachers, kept in step with a
 * bottom navigation bar. OnCreate reads the school id from the launching intent and builds the
 * pager. A tab tap moves the pager, and a swipe checks the matching tab; both collapse any open
 * search and rebuild the options menu. OnCreateOptionsMenu inflates the selected tab's menu and
 * hands its search box to that page's fragment. Teachers picked in AddInstructors come back
 * through OnActivityResult, are sent to the server off the UI thread, and the outcome is shown as
 * a snackbar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Preferences;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Fragments;
using Bellanex.Client.AndroidClient.Implementations;
using Bellanex.Client.AndroidClient.Models;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Models.Common;
using Newtonsoft.Json;
using NLog;
using Task = System.Threading.Tasks.Task;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Name = "com.bellanex.android.SchoolOverviewActivity",
        Label = "@string/app_name", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public partial class SchoolOverview : AppCompatActivity, IMenuItemOnActionExpandListener
    {
        /// <summary>
        /// Intent extra key for the school id. It is read in OnCreate, passed on to
        /// CreateOrganization and AddInstructors, and must also be present in the AddInstructors
        /// result data.
        /// </summary>
        public const string ExtraSchoolId = "ID";

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Request code that lets OnActivityResult recognise the result coming back from
        /// AddInstructors.
        /// </summary>
        private const int SelectContactsCallback = 12;

        /// <summary>
        /// Holds -1 when the launching intent carried no id.
        /// </summary>
        private long schoolId;

        /// <summary>
        /// Created in SetupViewPager. Each also receives search query text, so both must exist
        /// before OnCreateOptionsMenu runs.
        /// </summary>
        private SchoolHierarchyClasses classes;
        private SchoolHierarchyTeachers teachers;

        private BottomNavigationAdapter adapter;
        /// <summary>
        /// Tab last checked by a swipe. It stays null until the first swipe, and until then item 0
        /// is taken to be the checked one.
        /// </summary>
        private IMenuItem previousSelection;
        /// <summary>
        /// Search item from the most recently built menu, collapsed whenever the tab changes. It is
        /// null until a menu containing a SearchView has been built.
        /// </summary>
        private IMenuItem search;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.school_dashboard);
            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.app_name);
            Window.SetNavigationBarColor(UIHelpers.ColorFromResource(this, Resource.Color.colorPrimary));

            schoolId = Intent.GetLongExtra(ExtraSchoolId, -1);
            if (schoolId == -1)
            {
                // The return skips pager setup and event wiring, so the screen stays empty.
                UIHelpers.ReportUnrecoverableError(this, "School ID is missing.");
                return;
            }
            // Falls back to the app name when the client does not know the school.
            SupportActionBar.Title = Main.Client.GetSchool(schoolId)?.DisplayName ?? GetString(Resource.String.app_name);

            SetupViewPager();

            // These two handlers keep the tabs and the pages in step in both directions.
            SchoolOverviewNavigation.NavigationItemSelected += OnTabSelected;
            SchoolOverviewPager.PageSelected += OnTabScrolled;
        }

        private void OnTabScrolled(object sender, ViewPager.PageSelectedEventArgs e)
        {
            // Collapsing fires OnMenuItemActionCollapse, which shows the navigation bar again.
            search?.CollapseActionView();
            // On a swipe from page 0 to page 1, item 0 is unchecked here and item 1 is checked
            // below.
            if (previousSelection != null)
                previousSelection.SetChecked(false);
            else
                SchoolOverviewNavigation.Menu.GetItem(0).SetChecked(false);
            // The page position is used as the menu index, so the menu order must match the
            // fragment order set in SetupViewPager.
            var item = SchoolOverviewNavigation.Menu.GetItem(e.Position);
            item.SetChecked(true);
            previousSelection = item;

            // Forces OnCreateOptionsMenu to run again, which picks the menu from SelectedItemId.
            InvalidateOptionsMenu();
        }

        private void OnTabSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            search?.CollapseActionView();
            // Any other item id leaves the pager where it is.
            switch (e.Item.ItemId)
            {
                case Resource.Id.i_classes:
                    SchoolOverviewPager.CurrentItem = 0;
                    break;
                case Resource.Id.i_teachers:
                    SchoolOverviewPager.CurrentItem = 1;
                    break;
            }

            InvalidateOptionsMenu();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // A tab other than classes or teachers gets the base menu, and the search field keeps
            // its previous value.
            switch (SchoolOverviewNavigation.SelectedItemId)
            {
                case Resource.Id.i_classes:
                    MenuInflater.Inflate(Resource.Menu.menu_school_classes, menu);
                    var searchManager = (SearchManager) GetSystemService(SearchService);
                    var classSearchItem = menu.FindItem(Resource.Id.search);
                    // The search wiring is skipped when the action view is not a SearchView.
                    if (classSearchItem?.ActionView is SearchView classSearchView)
                    {
                        search = classSearchItem;
                        classSearchItem.SetOnActionExpandListener(this);
                        classSearchView.InputType = (int)Android.Text.InputTypes.TextVariationFilter;
                        // Gives the keyboard a Done key and stops it from taking over the whole
                        // screen in landscape.
                        classSearchView.ImeOptions = (int)ImeFlags.NoFullscreen | (int)ImeAction.Done;
                        classSearchView.QueryHint = GetString(Resource.String.condition_keyword);
                        classSearchView.SetSearchableInfo(searchManager.GetSearchableInfo(ComponentName));
                        // The classes fragment now receives the query text as it changes.
                        classSearchView.SetOnQueryTextListener(classes);
                    }
                    break;
                case Resource.Id.i_teachers:
                    MenuInflater.Inflate(Resource.Menu.menu_school_teachers, menu);
                    searchManager = (SearchManager) GetSystemService(SearchService);
                    var teacherSearchItem = menu.FindItem(Resource.Id.search_teachers);
                    if (teacherSearchItem?.ActionView is SearchView teacherSearchView)
                    {
                        search = teacherSearchItem;
                        teacherSearchItem.SetOnActionExpandListener(this);
                        teacherSearchView.InputType = (int)Android.Text.InputTypes.TextVariationFilter;
                        teacherSearchView.ImeOptions = (int)ImeFlags.NoFullscreen | (int)ImeAction.Done;
                        teacherSearchView.QueryHint = GetString(Resource.String.condition_name);
                        teacherSearchView.SetSearchableInfo(searchManager.GetSearchableInfo(ComponentName));
                        teacherSearchView.SetOnQueryTextListener(teachers);
                    }
                    break;
                default:
                    return base.OnCreateOptionsMenu(menu);
            }

            // FindItem's result is used without a null check, so both tab menus need an i_edit
            // item. Edit is hidden unless the user is an administrator of a known school.
            var school = Main.Client.GetSchool(schoolId);
            if (school is null || !school.Roles.HasFlag(UserRoleInSchool.Administrator))
                menu.FindItem(Resource.Id.i_edit).SetVisible(false);

            return true;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only successful results of the add-instructors request are handled. The id sent is
            // the field's value, not the one in the extra.
            if (requestCode == SelectContactsCallback && resultCode == Result.Ok)
            {
                if (data?.HasExtra(ExtraSchoolId) == true)
                    Task.Run(() =>
                    {
                        try
                        {
                            // The Recipients extra is a JSON list, and only each recipient's Id is
                            // sent. The network call runs on a pool thread, so every snackbar is
                            // posted back to the UI thread.
                            var users = JsonConvert.DeserializeObject<List<Recipient>>(data.GetStringExtra("Recipients"));
                            WebApis.AddTeachers(schoolId, users.Select(x => x.Id).ToList(), Main.Client.Uid, Main.Client.SessionKey);
                            RunOnUiThread(() =>
                            {
                                // The count is formatted into the message, so three recipients
                                // give a message built with 3.
                                Snackbar.Make(SchoolOverviewPager, GetString(Resource.String.message_invitation_sent_to_someone, users.Count), BaseTransientBottomBar.LengthLong).Show();
                            });
                        }
                        catch (ChatClientException ex)
                        {
                            // Client errors show their own message. Any other exception is logged
                            // and shown as a generic failure.
                            RunOnUiThread(() => { Snackbar.Make(SchoolOverviewPager, ex.Message, BaseTransientBottomBar.LengthLong).Show(); });
                        }
                        catch (Exception ex)
                        {
                            Logger?.Error(ex);
                            RunOnUiThread(() => { Snackbar.Make(SchoolOverviewPager, Resource.String.error_cannot_send_invitation, BaseTransientBottomBar.LengthLong).Show(); });
                        }
                    });
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The action bar's up arrow behaves like the back button.
                case global::Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
                case Resource.Id.i_new:
                    StartActivity(new Intent(this, typeof(CreateOrganization)).PutExtra(ExtraSchoolId, schoolId));
                    return true;
                case Resource.Id.i_add_instructors:
                    StartActivityForResult(new Intent(this, typeof(AddInstructors)).PutExtra(ExtraSchoolId, schoolId), SelectContactsCallback);
                    return true;
                case Resource.Id.i_edit:
                    // The id is passed under the literal key "SchoolId", not ExtraSchoolId.
                    StartActivity(new Intent(this, typeof(EditSchoolProfile)).PutExtra("SchoolId", schoolId));
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        #region Private Implementation

        private void SetupViewPager()
        {
            classes = new SchoolHierarchyClasses();
            teachers = new SchoolHierarchyTeachers();
            adapter = new BottomNavigationAdapter(SupportFragmentManager, new Android.Support.V4.App.Fragment[] { classes, teachers });
            SchoolOverviewPager.Adapter = adapter;
            // Keeps pages up to two positions away alive, so with two pages both fragments stay in
            // memory while swiping.
            SchoolOverviewPager.OffscreenPageLimit = 2;
        }

        #endregion

        #region Overrides and Interface implementations

        /// <summary>
        /// Returning true lets the collapse go ahead. The navigation bar comes back once the search
        /// closes.
        /// </summary>
        public bool OnMenuItemActionCollapse(IMenuItem item)
        {
            SchoolOverviewNavigation.Visibility = ViewStates.Visible;
            return true;
        }

        public bool OnMenuItemActionExpand(IMenuItem item)
        {
            // Hides the navigation bar while the search is open, so the user cannot switch tabs
            // mid-search.
            SchoolOverviewNavigation.Visibility = ViewStates.Gone;
            return true;
        }

        #endregion
    }
}
