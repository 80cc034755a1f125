/*
 * Hosts the SelectRecipient fragment so the user can pick group members to mention, then returns
 * the picks as JSON. The fragment fills the whole content area, and the action-bar SearchView
 * sends its query text to that fragment. On confirm the fragment's Recipients are serialized into
 * the ResultUsers extra and the activity finishes with Result.Ok.
 */
using Android.OS;
using Android.Views;
using Android.App;
using Android.Content;

using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;

using DavideSteduto.FlexibleAdapter.Helpers;

using Newtonsoft.Json;
using Bellanex.Client.AndroidClient.Fragments;
using Bellanex.Client.AndroidClient.Utilities;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Label = "@string/app_name",
              Name = "com.bellanex.android.MentionUserActivity",
              ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SelectGroupMember : AppCompatActivity
    {
        public const string ExtraMembers = "Members";
        public const string ResultUsers = "Users";

        /// <summary>
        /// Created in OnCreate and used later as the SearchView listener and as the source of the
        /// result, so it must exist before the options menu is built.
        /// </summary>
        private SelectRecipient recipients;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.activity_labelMentionUser);

            recipients = new SelectRecipient();

            // No layout is set; the fragment replaces the window's root content view directly.
            this.SupportFragmentManager.BeginTransaction()
                                       .Replace(Android.Resource.Id.Content, recipients)
                                       .Commit();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.select_group_member, menu);

            var manager = GetSystemService(SearchService) as SearchManager;
            var menuItem = menu.FindItem(Resource.Id.sgm_menu_Search);

            if (menuItem != null && menuItem.ActionView is SearchView searchView)
            {
                searchView.InputType = (int)Android.Text.InputTypes.TextVariationFilter;
                searchView.ImeOptions = (int)(Android.Views.InputMethods.ImeAction.Done | Android.Views.InputMethods.ImeAction.ImeFlagNoFullscreen);
                searchView.QueryHint = GetString(Resource.String.search_keyword);

                // The fragment rather than this activity receives query text, so filtering happens
                // inside SelectRecipient.
                searchView.SetSearchableInfo(manager.GetSearchableInfo(ComponentName));
                searchView.SetOnQueryTextListener(recipients);
            }

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.sgm_menu_Confirm:
                    // The caller reads the chosen users by deserializing the JSON string stored
                    // under ResultUsers.
                    SetResult(Result.Ok, new Intent().PutExtra(ResultUsers, JsonConvert.SerializeObject(recipients.Recipients)));
                    Finish();
                    return true;

                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
