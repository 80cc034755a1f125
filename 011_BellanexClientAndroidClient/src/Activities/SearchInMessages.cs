/*
 * Lists the file attachments sent in one conversation and lets the user filter them by keyword or
 * open one. OnCreate reads the conversation id and type from the intent, sets up the adapter with
 * an empty-state view and calls Refresh once. Refresh loads the session messages, keeps the
 * file-bundle ones and turns each into a SearchResultFile under one shared header. The action-bar
 * SearchView feeds its text into the adapter's built-in filter, and tapping a row opens
 * FileExplorer for that message.
 */
using System;
using System.Linq;

using Android.OS;
using Android.Views;
using Android.App;
using Android.Content;

using Android.Support.V7.App;
using Android.Support.V7.Widget;

using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Items;
using DavideSteduto.FlexibleAdapter.Helpers;
using Java.Lang;
using Newtonsoft.Json;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Utilities;

using Bellanex.ChatClient.VM;

using Bellanex.Interfaces;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Label = "@string/app_name",
              Name = "com.bellanex.android.SearchInMessagesActivity",
              ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SearchInMessages : AppCompatActivity,
                                    DavideSteduto.FlexibleAdapter.FlexibleAdapter.IOnItemClickListener,
                                    SearchView.IOnQueryTextListener
    {
        public const string ExtraConversationId = "ConversationId";
        public const string ExtraConversationType = "ConversationType";

        /// <summary>
        /// Set from the launch intent; -1 means the caller gave no conversation and the screen
        /// reports an unrecoverable error.
        /// </summary>
        private long conversationId;
        private UidType conversationType;

        /// <summary>
        /// View binding for the generic_reloadable_table layout; it must be created after
        /// SetContentView so its views exist.
        /// </summary>
        private Binding.generic_reloadable_table R;

        private DavideSteduto.FlexibleAdapter.FlexibleAdapter adapter;
        /// <summary>
        /// Built lazily in Refresh and shared by every result row, so all attachments sit under one
        /// section header.
        /// </summary>
        private AbstractHeaderItem header;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.generic_reloadable_table);
            R = new Binding.generic_reloadable_table(this);

            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.activity_searchFilesInMessages);

            // A missing conversation id aborts OnCreate before the adapter is built, so nothing
            // else on this screen is set up.
            conversationId   = Intent.GetLongExtra(ExtraConversationId, -1);
            conversationType = (UidType)(byte)Intent.GetIntExtra(ExtraConversationType, -1);

            if (conversationId == -1 || (int)conversationType == -1)
            {
                UIHelpers.ReportUnrecoverableError(this, "Conversation cannot be loaded given these parameters.");
                return;
            }

            adapter = new DavideSteduto.FlexibleAdapter.FlexibleAdapter(null, this);

            R.ReloadableTable.SetItemViewCacheSize(0);
            R.ReloadableTable.SetLayoutManager(new SmoothScrollLinearLayoutManager(this));
            R.ReloadableTable.SetAdapter(adapter);
            // The divider is limited to rows of the search_result_file view type, so the header
            // row gets none.
            R.ReloadableTable.AddItemDecoration(new DavideSteduto.FlexibleAdapter.Common.FlexibleItemDecoration(this)
                                                                                .WithDefaultDivider(new Java.Lang.Integer(Resource.Layout.search_result_file)));

            // Shows the empty_list view whenever the adapter holds no items, for example while a
            // filter hides every row.
            EmptyViewHelper.Create(adapter, R.empty_list);

            // Pull-to-refresh is turned off; the list is loaded only by the one Refresh call
            // below.
            R.ReloadableRefresher.Enabled = false;

            Refresh();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.search_in_messages, menu);

            var manager = GetSystemService(SearchService) as SearchManager;
            var menuItem = menu.FindItem(Resource.Id.ssmsg_menu_Search);

            // The search view is configured only when the inflated menu item really hosts a
            // SearchView.
            if (menuItem != null && menuItem.ActionView is SearchView searchView)
            {
                searchView.InputType = (int)Android.Text.InputTypes.TextVariationFilter;
                searchView.ImeOptions = (int)(Android.Views.InputMethods.ImeAction.Done | Android.Views.InputMethods.ImeAction.ImeFlagNoFullscreen);
                searchView.QueryHint = GetString(Resource.String.search_keyword);

                // This activity also acts as the text listener, so each keystroke reaches
                // OnQueryTextChange.
                searchView.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));
                searchView.SetOnQueryTextListener(this);
            }

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Loads attachments synchronously on the UI thread and replaces the adapter content with
        /// them.
        /// </summary>
        private void Refresh()
        {
            if (header == null)
            {
                header = new SimpleHeaderItem(GetString(Resource.String.conversation_attachments));
            }

            // Only messages whose composited type is FileBundle are kept; text and other messages
            // never reach the JSON parsing below.
            var fileBundleMessages = Main.Client.GetSessionMessages(conversationId, conversationType).Where(x => x.CompositedContent == (short)CompositedMessageType.FileBundle);

            var results = fileBundleMessages.Select(x =>
            {
                var bundle = JsonConvert.DeserializeObject<MessageFileBundle>(x.Content);
                // Each row shows only the bundle's first file; when Files is null the row gets a
                // null file.
                return new SearchResultFile(x.InstanceReceiveTime, bundle.Files?.First(), header);
            }).ToList();

            adapter.UpdateDataSet(results, true);

            // With no attachments a non-cancelable dialog appears, and its only button closes this
            // screen.
            if (results.Count == 0)
            {
                new Android.Support.V7.App.AlertDialog.Builder(this)
                                .SetCancelable(false)
                                .SetIcon(Resource.Drawable.widget_dialog_icon)
                                .SetTitle(Resource.String.notice)
                                .SetMessage(Resource.String.messages)
                                .SetPositiveButton(Resource.String.confirm_iknow, (sender, args) => Finish())
                                .Show();
            }
        }

        public bool OnItemClick(View view, int position)
        {
            var item = adapter.GetItem(position) as SearchResultFile;
            StartActivity(new Intent(this, typeof(FileExplorer)).PutExtra("Message", item.MessageId));

            // Returns false, leaving the click unconsumed after FileExplorer is started with the
            // message id.
            return false;
        }

        /// <summary>
        /// Filters the loaded rows by the new text; the filter is applied only when it differs from
        /// the current one.
        /// </summary>
        public bool OnQueryTextChange(string newText)
        {
            var keyword = new Java.Lang.String(newText);

            if (adapter.HasNewFilter(keyword))
            {
                adapter.SetFilter(keyword);
                // The filter runs after a 300 millisecond delay, so typing quickly triggers fewer
                // filter passes.
                adapter.FilterItems(300);
            }

            return true;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Submitting applies the same filter as typing instead of starting a new search.
            return OnQueryTextChange(query);
        }
    }
}
