/*
 * Shows one school's classes as a list with a fast scroller and pull-to-refresh, grouped under
 * headers by the first character of each class's phonetic name. OnActivityCreated takes the school
 * from the host activity's intent, OnCreateView builds the list and refresher, and OnStart and the
 * swipe gesture run Refresh on a worker thread, which fetches the classes and hands the new item
 * list back with RunOnUiThread. Tapping a class tries to enroll and opens its group chat; if that
 * fails, teachers and administrators are asked whether to enroll and others get a notice. A long
 * press lets teachers remove a class, and search text filters the list.
 */
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.View.Menu;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Android.Widget;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Helpers;
using DavideSteduto.FlexibleAdapter.Items;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Models.Common;
using Bellanex.Interfaces;
using Java.Lang;
using Java.Util;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace Bellanex.Client.AndroidClient.Fragments
{
    /// <summary>
    /// Acts as its own listener for item clicks, long clicks and search query changes, so all user
    /// input on the list comes back to the methods below.
    /// </summary>
    public class SchoolHierarchyClasses : Android.Support.V4.App.Fragment, FlexibleAdapter.IOnItemClickListener, FlexibleAdapter.IOnItemLongClickListener, Android.Support.V7.Widget.SearchView.IOnQueryTextListener
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// View binding created in OnCreateView; every later member reaches the list, the refresher
        /// and the fast scroller through it.
        /// </summary>
        private Binding.generic_reloadable_table R;

        private FlexibleAdapter adapter;

        private Android.Support.V7.Widget.RecyclerView.LayoutManager layoutManager;

        /// <summary>
        /// Assigned only when the host is a SchoolOverview; Refresh and both click handlers read
        /// it, so they rely on that host.
        /// </summary>
        private ChatClient.VM.School school;

        /// <summary>
        /// Maps a first phonetic character to its header item, so classes with the same initial
        /// share one header object. It lives for the fragment's view and is locked because Refresh
        /// can run from OnStart and from a swipe at the same time.
        /// </summary>
        private System.Collections.Generic.Dictionary<char, AbstractHeaderItem> sectionHeaders;

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Only a SchoolOverview host is read for the "ID" extra; any other host leaves school
            // unset.
            if (!(Activity is Client.AndroidClient.Activities.SchoolOverview))
            {
                return;
            }
            // -1 is the fallback when the intent carries no "ID" extra, and it is passed to
            // GetSchool unchanged.
            var id = Activity.Intent.GetLongExtra("ID", -1);
            school = Main.Client.GetSchool(id);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.table_fast_scrollable, container, false);
            R = new Binding.generic_reloadable_table(view, null);

            // Starts with no items; this fragment, which implements the adapter's listener
            // interfaces, is passed in with it.
            adapter = new Bellanex.Client.AndroidClient.Implementations.FastScrollableAdapter(null, this);
            // A cache size of 0 keeps no off-screen rows in the view cache, so rows scrolled back
            // into view go through the adapter again.
            R.ReloadableTable.SetItemViewCacheSize(0);
            layoutManager = new SmoothScrollLinearLayoutManager(Activity);
            R.ReloadableTable.SetLayoutManager(layoutManager);
            R.ReloadableTable.SetAdapter(adapter);
            R.ReloadableTable.AddItemDecoration(
                new FlexibleItemDecoration(Activity)
                .WithDefaultDivider(new Java.Lang.Integer(Resource.Layout.table_divider)));
            R.ReloadableRefresher.SetColorSchemeResources(Resource.Color.color_primary);

            // Switches the empty_view layout on whenever the adapter holds no items.
            EmptyViewHelper.Create(adapter,
                view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.empty_view));

            adapter.SetFastScroller(R.fast_scroller);

            // Must exist before OnStart, which follows OnCreateView, starts the first Refresh.
            sectionHeaders = new Dictionary<char, AbstractHeaderItem>();

            // Refresh makes a blocking network call, so the swipe handler only starts it on a
            // thread pool thread.
            R.ReloadableRefresher.Refresh += delegate
            {
                _ = Task.Run(Refresh);
            };
            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
            // Reloads on every start, so coming back to this screen shows enrollments or removals
            // made elsewhere.
            _ = Task.Run(Refresh);
        }

        private void Refresh()
        {
            // While a search filter is active a reload would replace the filtered list, so
            // refreshing is skipped and the spinner is switched off.
            if (adapter.IsFiltering)
            {
                Activity.RunOnUiThread(() => R.ReloadableRefresher.Refreshing = false);
                return;
            }

            // When started by the swipe the spinner is already on; when started from OnStart this
            // turns it on.
            Activity.RunOnUiThread(() =>
            {
                if (!R.ReloadableRefresher.Refreshing)
                {
                    R.ReloadableRefresher.Refreshing = true;
                }
            });

            try
            {
                // Blocking call on the worker thread; a null result makes classes null through the
                // ?. chain and leaves the list unchanged.
                var classList = ChatClient.WebApis.GetClassList(school.SchooldID, Main.Client.Uid, Main.Client.SessionKey);
                // Example: phonetic names "bio", "art", "bot" give headers 'b' and 'a', with "bio"
                // and "bot" sharing the 'b' header; sorting gives art, bio, bot, so the items
                // under one header sit together. A class with a null or empty phonetic name gets
                // no header.
                List<Bellanex.Client.AndroidClient.FlexibleAdapterItems.SchoolClass> classes = classList?
                    .Select(x =>
                    {
                        var cls = new Bellanex.Client.AndroidClient.FlexibleAdapterItems.SchoolClass(x, false);
                        // The lock covers the whole if statement, so the lookup and the Add happen
                        // as one step when two refreshes overlap.
                        lock (sectionHeaders)
                        if (cls.PhoneticName?.Length > 0)
                        {
                            var ch = cls.PhoneticName[0];
                            if (!sectionHeaders.TryGetValue(ch, out AbstractHeaderItem header))
                            {
                                header = new Bellanex.Client.AndroidClient.FlexibleAdapterItems.SimpleHeaderItem(ch.ToString());
                                sectionHeaders.Add(ch, header);
                            }
                            cls.Header = header;
                        }
                        return cls;
                    })
                    .OrderBy(x => x.PhoneticName)
                    .ToList();
                if (classes != null)
                {
                    // The new list replaces the adapter's items on the UI thread, since adapters
                    // may only be changed there.
                    Activity.RunOnUiThread(() => adapter.UpdateDataSet(classes, true));
                }
            }
            catch (ChatClient.ChatClientException exc)
            {
                // For a chat client error the client reconnects, called with false, and the
                // server's message is shown; other errors are logged and shown as a generic
                // refresh failure.
                Main.Client.ReConnect(false);
                Activity.RunOnUiThread(() =>
                    Snackbar.Make(R.ReloadableRefresher, exc.Message, Snackbar.LengthLong).Show());
            }
            catch (System.Exception exc)
            {
                Logger?.Error(exc);
                Activity.RunOnUiThread(() =>
                    Snackbar.Make(R.ReloadableRefresher, Resource.String.snackbar_refresh_fail, Snackbar.LengthLong).Show());
            }
            // Reached after success and after either caught error, so the spinner stops in each of
            // those cases.
            Activity.RunOnUiThread(() => R.ReloadableRefresher.Refreshing = false);
        }

        public bool OnItemClick(View view, int position)
        {
            // Rows that are not SchoolClass items, such as headers, yield null and are ignored.
            var item = adapter.GetItem(position) as Bellanex.Client.AndroidClient.FlexibleAdapterItems.SchoolClass;
            if (item == null)
            {
                return false;
            }

            // Stays up while the enrollment check runs; every path below dismisses it, either at
            // once or from a dialog button.
            var loading = Snackbar.Make(R.ReloadableTable, Resource.String.common_connecting, Snackbar.LengthIndefinite);
            loading.Show();
            _ = Task.Run(() =>
            {
                // The class's ChatId is used both for enrollment and as the ID of the group chat
                // that is opened.
                var groupId = item.ChatId;
                try
                {
                    // A true result opens the chat right away; false leads to one of the two
                    // dialogs below, chosen by the user's roles.
                    if (!Main.Client.EnrollClass(groupId, false))
                    {
                        // Users with neither the Teacher nor the Administrator flag only get a
                        // notice. The dialog cannot be cancelled, so OK is the way out and it
                        // dismisses the loading bar.
                        if (!(school.Roles.HasFlag(UserRoleInSchool.Teacher) ||
                             school.Roles.HasFlag(UserRoleInSchool.Administrator)))
                        {
                            Activity.RunOnUiThread(() =>
                                {
                                    new AlertDialog.Builder(Activity)
                                        .SetCancelable(false)
                                        .SetIcon(Android.Resource.Drawable.IcInputAdd)
                                        .SetTitle(Resource.String.common_attention)
                                        .SetMessage(Resource.String.school_hierarchy_class_not_enrolled_by_you)
                                        .SetPositiveButton(Resource.String.common_ok, delegate
                                        {
                                            loading.Dismiss();
                                        })
                                        .Show();
                                });
                        }
                        else
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                new AlertDialog.Builder(Activity)
                                    .SetCancelable(false)
                                    .SetIcon(Android.Resource.Drawable.IcInputAdd)
                                    .SetTitle(Resource.String.school_hierarchy_enroll_class_dialog_title)
                                    .SetMessage(Resource.String.school_hierarchy_enroll_class_dialog_message)
                                    .SetPositiveButton(Resource.String.common_yes, delegate
                                    {
                                        // Enrollment after the user agrees runs off the UI thread;
                                        // its return value is not checked, and the chat opens
                                        // unless the call throws.
                                        Task.Run(() =>
                                        {
                                            try
                                            {
                                                Main.Client.EnrollClass(groupId, true);
                                                Activity.RunOnUiThread(() =>
                                                {
                                                    loading.Dismiss();
                                                    // The chat activity gets the group ID and the
                                                    // GroupChat type as an int in its extras, the same
                                                    // as the already-enrolled path below.
                                                    Context.StartActivity(
                                                        new Intent(Activity, typeof(Bellanex.Client.AndroidClient.Activities.Chat))
                                                            .PutExtra("ID", groupId)
                                                            .PutExtra("Type", (int)UidType.GroupChat)
                                                            );
                                                });
                                            }
                                            catch (ChatClient.ChatClientException exc)
                                            {
                                                Activity.RunOnUiThread(() =>
                                                {
                                                    loading.Dismiss();
                                                    Snackbar.Make(R.ReloadableTable, exc.Message, Snackbar.LengthLong)
                                                        .Show();
                                                });
                                            }
                                            catch (System.Exception exc)
                                            {
                                                Logger?.Error(exc);
                                                Activity.RunOnUiThread(() =>
                                                {
                                                    loading.Dismiss();
                                                    Snackbar.Make(R.ReloadableTable, Resource.String.snackbar_refresh_fail, Snackbar.LengthLong).Show();
                                                });
                                            }
                                        });
                                    })
                                    .SetNegativeButton(Resource.String.common_no, delegate
                                    {
                                        loading.Dismiss();
                                    })
                                    .Show();
                            });
                        }
                    }
                    else
                    {
                        // EnrollClass returned true on the first call, so the chat opens without
                        // asking.
                        Activity.RunOnUiThread(() =>
                        {
                            loading.Dismiss();
                            Context.StartActivity(
                                new Intent(Context, typeof(Bellanex.Client.AndroidClient.Activities.Chat))
                                .PutExtra("ID", groupId)
                                .PutExtra("Type", (int)UidType.GroupChat)
                                );
                        });
                    }
                }
                catch (ChatClient.ChatClientException exception)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        loading.Dismiss();
                        Snackbar.Make(R.ReloadableTable, exception.Message, Snackbar.LengthLong)
                            .Show();
                    });
                }
                catch (System.Exception exc)
                {
                    Logger?.Error(exc);
                    Activity.RunOnUiThread(() =>
                    {
                        loading.Dismiss();
                        Snackbar.Make(R.ReloadableTable, Resource.String.snackbar_refresh_fail, Snackbar.LengthLong).Show();
                    });
                }
            }); ;

            // Returns immediately; the enrollment work goes on in the background task started
            // above.
            return false;
        }

        public void OnItemLongClick(int position)
        {
            // Only the Teacher flag is checked here, so an administrator without it gets no menu.
            if (!school.Roles.HasFlag(UserRoleInSchool.Teacher))
            {
                return;
            }

            // Unlike OnItemClick this casts directly, so the item at the pressed position is
            // expected to be a SchoolClass.
            var item = (Bellanex.Client.AndroidClient.FlexibleAdapterItems.SchoolClass)adapter.GetItem(position);

            // The visible row at that position anchors the popup.
            var view = layoutManager.FindViewByPosition(position);

            var menu = new Android.Support.V7.Widget.PopupMenu(Activity, view);
            menu.MenuInflater.Inflate(Resource.Menu.menu_remove_schoolclass, menu.Menu);
            menu.MenuItemClick += delegate (object sender, Android.Support.V7.Widget.PopupMenu.MenuItemClickEventArgs args)
            {
                if (args.Item.ItemId == Resource.Id.remove_schoolclass)
                {
                    Task.Run(async delegate ()
                     {
                         try
                         {
                             // Runs on a worker thread; once removal completes, Refresh is called
                             // on the same thread so the removed class leaves the list.
                             await Main.Client.AccessPointClient.School.RemoveClassAsync(new global::AccessPoint.API.V1.Models.APIRemoveSchoolClass
                             {
                                 School_ID = school.SchooldID,
                                 School_Class_ID = item.Id
                             }).ConfigureAwait(false);
                             Refresh();
                         }
                         catch (Bellanex.AccessPoint.WebAPI.APICommonException exception)
                         {
                             // API errors are turned into readable text by ErrorHelpers; chat
                             // client errors show their own message, and any other error shows the
                             // generic failure text.
                             Activity.RunOnUiThread(() => Snackbar.Make(R.ReloadableRefresher, ErrorHelpers.TranslateError(exception), Snackbar.LengthLong).Show());
                         }
                         catch (ChatClient.ChatClientException exception)
                         {
                             Activity.RunOnUiThread(() => Snackbar.Make(R.ReloadableRefresher, exception.Message, Snackbar.LengthLong).Show());
                         }
                         catch
                         {
                             Activity.RunOnUiThread(() => Snackbar.Make(R.ReloadableRefresher, Resource.String.snackbar_refresh_fail, Snackbar.LengthLong).Show());
                         }
                     });
                }
            };
            // If the menu resource added no items, no popup is shown.
            if (menu.Menu.Size() == 0)
            {
                return;
            }
            // MenuPopupHelper is used instead of menu.Show() so that the item icons appear; it
            // needs the PopupMenu's menu cast to MenuBuilder.
            var popup = new MenuPopupHelper(Context, (Android.Support.V7.View.Menu.MenuBuilder)menu.Menu, view);
            popup.SetForceShowIcon(true);
            popup.Show();
        }

        public bool OnQueryTextChange(string newText)
        {
            // The adapter's filter methods take a Java object, so the text is wrapped in a Java
            // string.
            var newFilter = new Java.Lang.String(newText);
            var hasNewFilter = adapter.HasNewFilter(newFilter);
            if (hasNewFilter)
            {
                adapter.SetFilter(newFilter);
                // Filtering starts after a 300 ms delay.
                adapter.FilterItems(300);
            }
            // Pull-to-refresh is disabled only in the call that set a new filter; text equal to
            // the current filter enables it again. Refresh also checks IsFiltering itself.
            R.ReloadableRefresher.Enabled = !hasNewFilter;
            return true;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Submit is treated like a text change; submitting the text already in use finds no
            // new filter and only turns refreshing back on.
            return OnQueryTextChange(query);
        }
    }
}
