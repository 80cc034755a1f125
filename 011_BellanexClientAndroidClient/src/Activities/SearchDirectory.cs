/*
 * Searches the user directory as the user types or submits a keyword, and lists the matches for
 * picking one. OnCreate reads the launch extras, wires the RecyclerView to a FlexibleAdapter and
 * attaches the keyboard and text-change handlers. Each of those handlers calls Search, which runs
 * the lookup on a worker thread and then refills the adapter and the count header on the UI
 * thread. In school mode a tap returns the picked user and school to the caller; otherwise it
 * opens that user's profile.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using AccessPoint.API.Models;

using DavideSteduto.FlexibleAdapter.Common;

using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Utilities;

using Sentry;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Label = "@string/app_name",
              Name = "com.bellanex.android.SearchDirectoryActivity",
              ScreenOrientation = ScreenOrientation.Portrait)]
    public partial class SearchDirectory : AppCompatActivity,
                                           DavideSteduto.FlexibleAdapter.FlexibleAdapter.IOnItemClickListener
    {
        /// <summary>
        /// Holds the UserItem rows; it is replaced wholesale by each search result and cleared when
        /// the keyword is too short to query.
        /// </summary>
        private DavideSteduto.FlexibleAdapter.FlexibleAdapter adapter;

        /// <summary>
        /// Intent extra that turns on school mode; it is read once in OnCreate, and when absent the
        /// screen stays in plain directory mode.
        /// </summary>
        public const string ExtraSchoolMode = "Chooser";
        public const string ExtraSchoolId = "SchoolID";

        /// <summary>
        /// Result keys are read by the caller after a school-mode pick; ResultUserId is also reused
        /// as the extra key when opening UserInfo.
        /// </summary>
        public const string ResultUserId = "ID";
        public const string ResultSchoolId = "SchoolID";

        /// <summary>
        /// Source created for the latest search; Search cancels and disposes the previous one
        /// before it makes a new one.
        /// </summary>
        private CancellationTokenSource cancelToken;

        private bool schoolMode;
        /// <summary>
        /// Stays -1 outside school mode and is passed as is to SearchForUsers; in school mode it
        /// must be set from the intent.
        /// </summary>
        private long schoolId = -1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.search_directory);

            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.activity_labelSearchDirectory);

            SentrySdk.AddBreadcrumb("Global Search activity created.");

            adapter = new DavideSteduto.FlexibleAdapter.FlexibleAdapter(null, this);

            SearchResults.SetItemViewCacheSize(0);
            SearchResults.SetLayoutManager(new SmoothScrollLinearLayoutManager(this));
            SearchResults.SetAdapter(adapter);
            SearchResults.AddItemDecoration(new DavideSteduto.FlexibleAdapter.Common.FlexibleItemDecoration(this)
                                                                                .WithDefaultDivider());

            // Header starts at a zero count so it matches the empty list before any search.
            SearchResultHeader.Text = GetString(Resource.String.search_resultWithCountFormat, 0);

            schoolMode = Intent.GetBooleanExtra(ExtraSchoolMode, false);

            if (schoolMode)
            {
                // School mode needs a real school id; without one the error is reported and the
                // return skips wiring the keyword handlers.
                if ((schoolId = Intent.GetLongExtra(ExtraSchoolId, -1)) == -1)
                {
                    UIHelpers.ReportUnrecoverableError(this, "Global Search was given School ID: -1");
                    return;
                }

                SentrySdk.AddBreadcrumb($"Global Search in School mode: {schoolId}");
            }

            SearchKeyword.EditText.EditorAction += (sender, args) =>
            {
                // ImeAction.Next is for some reason used on the default emulator keyboard...
                if (args.ActionId == ImeAction.Search  ||
                    args.ActionId == ImeAction.Go      ||
                    args.ActionId == ImeAction.Done    ||
                    args.ActionId == ImeAction.Next)
                {
                    // Trimmed so a keyword of only spaces counts as empty and shows the field
                    // error instead of querying.
                    var query = SearchKeyword.EditText.Text.Trim();
                    if (string.IsNullOrWhiteSpace(query))
                    {
                        SearchKeyword.EditText.Error = GetString(Resource.String.search_keywordIsEmpty);
                        return;
                    }

                    UIHelpers.HideKeyboard(this);
                    Search(query);
                }
                else
                    args.Handled = false;
            };

            SearchKeyword.EditText.TextChanged += (e, i) =>
            {
                var keyword = SearchKeyword.EditText.Text.Trim();

                // A query fires for every keystroke once the school-mode keyword passes one
                // character, or in any mode when it is exactly 11 characters, e.g. "13800000000";
                // a 10-character keyword outside school mode clears the list instead.
                if ((schoolMode && keyword.Length > 1) || (keyword.Length == 11)) // Always query with mobile phone numbers
                {
                    Search(keyword);
                    return;
                }

                // Clearing here stops old results from staying on screen while the keyword is
                // below the query threshold.
                adapter.Clear();
                SearchResultHeader.Text = GetString(Resource.String.search_resultWithCountFormat, 0);
            };
        }

        protected override void OnDestroy()
        {
            SentrySdk.AddBreadcrumb("Global Search activity destroyed.");
            base.OnDestroy();
        }

        /// <summary>
        /// Starts a directory lookup for the query, scoped by schoolId, and shows the results when
        /// it finishes.
        /// </summary>
        private void Search(string query)
        {
            if (cancelToken != null && !cancelToken.IsCancellationRequested)
            {
                cancelToken.Cancel();
                cancelToken.Dispose();
            }

            cancelToken = new CancellationTokenSource();

            Task.Run(() =>
            {
                // Runs on a worker thread, so the adapter and header may only be touched inside
                // the RunOnUiThread callback.
                var results = Main.Client.SearchForUsers(query, schoolId);

                RunOnUiThread(() =>
                {
                    // The whole data set is swapped for fresh UserItem rows, so rows from an
                    // earlier query do not survive.
                    adapter.UpdateDataSet(results.Select(x => new UserItem(x, false)).ToList(), true);
                    SearchResultHeader.Text = GetString(Resource.String.search_resultWithCountFormat, results.Count);
                });
            }, cancelToken.Token);
        }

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
        /// Handles a tap on a result row; rows that are not UserItem are ignored, and the click
        /// always counts as handled.
        /// </summary>
        public bool OnItemClick(View view, int position)
        {
            if (adapter.GetItem(position) is UserItem user)
            {
                if (schoolMode)
                {
                    // Returns both the user id and the school id, so the caller gets the school
                    // that scoped the search.
                    SetResult(Result.Ok, new Intent().PutExtra(ResultUserId, user.Id)
                                                     .PutExtra(ResultSchoolId, schoolId));
                    Finish();
                }
                else
                    StartActivity(new Intent(this, typeof(UserInfo)).PutExtra(ResultUserId, user.Id));
            }

            return true; // ¿Controlas el evento? -- sí
        }
    }
}
