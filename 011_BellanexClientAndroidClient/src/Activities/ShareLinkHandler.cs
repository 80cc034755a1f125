/*
 * Takes plain text shared from another app, finds the link in it, and lets the signed-in user
 * choose conversations and contacts to send a website preview to. OnCreate checks the intent and
 * builds the preview model. It then sets up a two-page pager of recipient pickers and fetches the
 * page in the background, filling in title, digest and favicon as they arrive. Each view change
 * from that task goes back through RunOnUiThread. The tab handlers and OnCreateOptionsMenu keep
 * the bottom navigation, the pager and the search action in step. Confirming serializes the
 * preview and the combined recipient lists to JSON and hands them to ShareResults, which does the
 * sending.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Fragments;
using Bellanex.Client.AndroidClient.Implementations;
using Bellanex.Client.AndroidClient.Models;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.HtmlExtractor;
using Bellanex.Interfaces;
using FFImageLoading;
using FFImageLoading.Transformations;
using HtmlAgilityPack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using WebUtilities;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Name = "com.bellanex.android.ShareHandlerActivity", Label = "@string/share_extension", ExcludeFromRecents = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    [IntentFilter(new[] { Android.Content.Intent.ActionSend }, Categories = new[] { Android.Content.Intent.CategoryDefault }, DataMimeType = "text/plain")]
    public partial class ShareLinkHandler : AbstractRecoverableActivity, IMenuItemOnActionExpandListener
    {
        String url;
        String subject;
        // Preview payload built in OnCreate and updated by the background fetch; it is serialized
        // in its current state when the user confirms.
        WebsitePreviewMessage rawMessage;
        SelectConversations conversations;
        SelectContacts contacts;
        BottomNavigationAdapter adapter;
        // Bottom-navigation item last checked by OnTabScrolled; null until the first page change,
        // so that handler falls back to unchecking item 0.
        IMenuItem previousSelection;
        // Search menu item captured in OnCreateOptionsMenu so the tab handlers can collapse it
        // when the page changes.
        IMenuItem search;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.share_link);
            SupportActionBar.SetTitle(Resource.String.tab_chats);
            if (OSHelpers.IsSystemVersionAtLeast((Int32)BuildVersionCodes.Lollipop))
            {
                Window.SetNavigationBarColor(UIHelpers.ColorFromResource(this, Resource.Color.nav_grey));
            }
            // The ConfigurationChanges attribute handles orientation and size changes in place, so
            // a non-null saved state means the activity was recreated; like a missing intent, that
            // ends the share with the failure toast.
            if (savedInstanceState != null || Intent == null)
            {
                ShowShareError();
                return;
            }
            // Sharing needs an existing login; without one the activity shows the failure toast
            // and finishes.
            if (!Main.Client.IsLoginExist())
            {
                ShowShareError();
                return;
            }
            url = Intent.GetStringExtra(Android.Content.Intent.ExtraText);
            subject = Intent.GetStringExtra(Android.Content.Intent.ExtraSubject);
            if (string.IsNullOrEmpty(url))
            {
                ShowShareError();
                return;
            }
            Int32 linkStart = url.IndexOf("http://", StringComparison.OrdinalIgnoreCase);
            if (linkStart == -1)
                linkStart = url.IndexOf("https://", StringComparison.OrdinalIgnoreCase);
            if (linkStart == -1)
            {
                ShowShareError();
                return;
            }
            // Only text before the link is dropped; trailing text stays in url and must still pass
            // the well-formed absolute URI check below.
            url = url.Substring(startIndex: linkStart);
            // The pager and its fragments must exist before the navigation and page events are
            // wired, because both handlers read the pager and the menu.
            SetupViewPager();
            RecipientsNavigation.NavigationItemSelected += OnTabSelected;
            RecipientsPager.PageSelected += OnTabScrolled;
            rawMessage = new WebsitePreviewMessage();
            // A shared subject becomes the provisional title; without one the view shows a
            // placeholder label while the model's title stays empty until the fetch fills it.
            if (!string.IsNullOrEmpty(subject))
            {
                PreviewTitle.Text = subject;
                rawMessage.Title = subject;
            }
            else
            {
                PreviewTitle.SetText(Resource.String.label_pageTitle);
                rawMessage.Title = string.Empty;
            }
            // Only a well-formed absolute URI becomes the preview's Website; anything else ends
            // the share.
            if (!string.IsNullOrEmpty(url) && Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                PreviewSummary.Text = url;
                rawMessage.Website = new Uri(url);
            }
            else
            {
                ShowShareError();
                return;
            }
            PreviewIcon.SetImageDrawable(UIHelpers.TintVectorDrawable(this, Resource.Drawable.ic_web_black_24dp, Resource.Color.dark_sub_icon));
            // The download and parsing run on a thread-pool task so OnCreate returns at once;
            // every view update inside is posted back with RunOnUiThread.
            Task.Run(async () =>
            {
                // HtmlAgilityPack's HtmlWeb downloads and parses the page, sending a fixed mobile
                // browser user agent string.
                HtmlNode document = (await new HtmlWeb { UserAgent = "Mozilla/5.0 (Linux; Android 9) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/76.0.3809.111 Mobile Safari/537.36" }
                .LoadFromWebAsync(url)
                .ConfigureAwait(false))
                .DocumentNode;
                // For a link with a path past the root, such as /news (LocalPath length 5), the
                // title is first taken from HtmlUtility's extraction; a bare domain has LocalPath
                // "/" (length 1) and skips this step.
                if (rawMessage.Website.LocalPath.Length >= 2)
                {
                    HtmlUtility util = new HtmlUtility();
                    // The extraction result is read as a dictionary, and its "Title" entry becomes
                    // the new title.
                    var html = (IDictionary<String, Object>)util.ExtractHtml(url: url, HTML: document.OuterHtml);
                    rawMessage.Title = html["Title"].ToString();
                    RunOnUiThread(() => PreviewTitle.Text = rawMessage.Title);
                }
                // A non-empty title from ExtractWebsitePreview overrides the one set above, so the
                // order of these steps decides which title is shown and sent.
                WebsitePreview preview = WebsitePreviewHelpers.ExtractWebsitePreview(uri: rawMessage.Website, html: document);
                if (!string.IsNullOrEmpty(preview.Title))
                {
                    rawMessage.Title = preview.Title;
                    RunOnUiThread(() => PreviewTitle.Text = rawMessage.Title);
                }
                if (!string.IsNullOrEmpty(preview.Digest))
                {
                    rawMessage.Digest = preview.Digest;
                    RunOnUiThread(() => PreviewSummary.Text = rawMessage.Digest);
                }
                if (preview.Favicon != null)
                {
                    rawMessage.Favicon = preview.Favicon;
                }
                // Non-.ico favicons are loaded into the preview icon. An http favicon is first
                // probed over https with a headers-only GET, and the https form replaces it only
                // on a success status; any exception keeps the http address.
                if (!rawMessage.Favicon.AbsolutePath.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
                {
                    if (String.Compare(rawMessage.Favicon.Scheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        UriBuilder builder = new UriBuilder(rawMessage.Favicon) { Scheme = "https" };
                        HttpClient client = new HttpClient();
                        try
                        {
                            HttpResponseMessage response = await client.GetAsync(builder.Uri, HttpCompletionOption.ResponseHeadersRead);
                            if (response.IsSuccessStatusCode)
                            {
                                rawMessage.Favicon = builder.Uri;
                            }
                        }
                        catch
                        {
                        }
                    }
                    // FFImageLoading fetches the icon, rounds all its corners with a corner size
                    // of 10 and draws it into PreviewIcon.
                    RunOnUiThread(() =>
                        ImageService.Instance.LoadUrl(rawMessage.Favicon.AbsoluteUri)
                        .Transform(new CornersTransformation(10.0, FFImageLoading.Transformations.CornerTransformType.AllRounded))
                        .Into(PreviewIcon));
                }
            });
        }
        // Page order matters: conversations is page 0 and contacts page 1, matching the indices
        // set in OnTabSelected and the menu positions read in OnTabScrolled.
        void SetupViewPager()
        {
            adapter = new BottomNavigationAdapter(SupportFragmentManager);
            conversations = new SelectConversations();
            adapter.AddFragment(conversations);
            contacts = new SelectContacts();
            adapter.AddFragment(contacts);

            RecipientsPager.Adapter = adapter;
            // A limit of 3 covers both pages, so neither picker fragment is torn down when the
            // user switches tabs.
            RecipientsPager.OffscreenPageLimit = 3;
        }

        // Runs when the pager changes page, by swipe or by OnTabSelected setting CurrentItem, and
        // mirrors the new position onto the bottom navigation.
        private void OnTabScrolled(Object sender, ViewPager.PageSelectedEventArgs e)
        {
            search?.CollapseActionView();
            // Before any page change has been recorded, the first item is the checked one, so it
            // is the one unchecked.
            if (previousSelection != null)
                previousSelection.SetChecked(false);
            else
                RecipientsNavigation.Menu.GetItem(0).SetChecked(false);
            IMenuItem item = RecipientsNavigation.Menu.GetItem(e.Position);
            item.SetChecked(true);
            previousSelection = item;
            // Rebuilding the menu points the search query listener at the picker of the tab now
            // selected.
            InvalidateOptionsMenu();
        }

        // Tapping a bottom tab only moves the pager; the PageSelected event that follows updates
        // the checked item through OnTabScrolled.
        private void OnTabSelected(Object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            search?.CollapseActionView();
            switch (e.Item.ItemId)
            {
                case Resource.Id.navContacts:
                    RecipientsPager.CurrentItem = 1;
                    break;
                case Resource.Id.navConversations:
                    RecipientsPager.CurrentItem = 0;
                    break;
            }
            InvalidateOptionsMenu();
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.generic_confirm, menu);
            SearchManager manager = (SearchManager)GetSystemService(SearchService);
            var item = menu.FindItem(Resource.Id.action_search);
            if (item != null)
            {
                if (item.ActionView is Android.Support.V7.Widget.SearchView searchView)
                {
                    search = item;
                    // With this activity as the expand listener, the bottom navigation is hidden
                    // while search is open and shown again when it closes.
                    item.SetOnActionExpandListener(this);
                    searchView.InputType = (Int32)Android.Text.InputTypes.TextVariationFilter;
                    searchView.ImeOptions = (Int32)Android.Views.InputMethods.ImeFlags.NoFullscreen | (Int32)Android.Views.InputMethods.ImeAction.Done;
                    searchView.QueryHint = GetString(Resource.String.query_input);
                    searchView.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));
                    // The query listener follows the selected bottom tab, so filter text goes only
                    // to the contacts picker or only to the conversations picker.
                    if (RecipientsNavigation.SelectedItemId is Resource.Id.navContacts)
                    {
                        searchView.SetOnQueryTextListener(contacts);
                    }
                    else
                    {
                        searchView.SetOnQueryTextListener(conversations);
                    }
                }
            }
            return true;
        }

        public Boolean OnMenuItemActionCollapse(IMenuItem item)
        {
            RecipientsNavigation.Visibility = ViewStates.Visible;
            return true;
        }

        public Boolean OnMenuItemActionExpand(IMenuItem item)
        {
            RecipientsNavigation.Visibility = ViewStates.Gone;
            return true;
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Up navigation marks the result cancelled before going back.
                case Android.Resource.Id.Home:
                    SetResult(Result.Canceled);
                    OnBackPressed();
                    return true;
                case Resource.Id.action_confirm:
                    // The message is the preview as it stands now, so confirming before the
                    // background fetch ends sends the subject and URL without the fetched title,
                    // digest or favicon.
                    string s = JsonConvert.SerializeObject(value: rawMessage);
                    Android.Content.Intent intent = new Android.Content.Intent(this,
                        typeof(ShareResults))
                        .PutExtra(ShareResults.ExtraMessage, s)
                        .PutExtra(ShareResults.ExtraMessageType, (Int32)CompositedMessageType.WebsitePreview)
                        .PutExtra(ShareResults.ExtraRecipients,
                            JsonConvert.SerializeObject(conversations.Recipients.Concat(contacts.Recipients).ToList()));
                    StartActivity(intent);
                    // Finishing removes the picker, so going back from ShareResults does not
                    // return here.
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        // Common exit for every failed check: a long toast, then the activity closes; callers
        // return right after so no further setup runs.
        void ShowShareError()
        {
            Toast.MakeText(this, Resource.String.share_failed, ToastLength.Long).Show();
            Finish();
        }
    }
}
