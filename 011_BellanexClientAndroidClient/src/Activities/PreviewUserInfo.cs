/*
 * Shows a pending contact request from a user and lets the recipient accept it. OnCreate requires
 * the user ID, request ID, timestamp and message extras. It then looks the user up in the client's
 * local cache only, and fills in the picture, display name, Name field and request message. A
 * single-item option list is built with this activity as its click listener. Clicking that item
 * calls WebApis.AgreeAddContact on a background task with the current session, then shows a toast
 * and closes, or shows a snackbar on failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using FFImageLoading;
using FFImageLoading.Transformations;
using NLog;
using Android.Widget;
using DavideSteduto.FlexibleAdapter;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using DavideSteduto.FlexibleAdapter.Items;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Utilities;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Name = "com.bellanex.android.PreviewUserActivity", Label = "@string/app_name", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public partial class PreviewUserInfo : AppCompatActivity, FlexibleAdapter.IOnItemClickListener
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// UID and RequestID are read as long extras, while Timestamp and RequestMessage are
        /// strings shown as given.
        /// </summary>
        public const string ExtraUserId = "UID", ExtraRequestId = "RequestID", ExtraTimestamp = "Timestamp", ExtraMessage = "RequestMessage";
        private long userId, requestId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.cat_app_preview_user);
            SetContentView(Resource.Layout.user_info_preview);

            // -1 marks an absent long extra, and the null-conditional operators turn a null Intent
            // into -1 too. Because of short-circuiting, userId is assigned first and requestId
            // only when every earlier check passes.
            if ((userId = Intent?.GetLongExtra(ExtraUserId, -1) ?? -1) == -1 || Intent?.GetStringExtra(ExtraTimestamp) == null ||
                Intent?.GetStringExtra(ExtraMessage) == null || (requestId = Intent?.GetLongExtra(ExtraRequestId, -1) ?? -1) == -1)
            {
                UIHelpers.ReportUnrecoverableError(this, "Preview User activity wasn't given required extras.");
                return;
            }

            // Above authenticated that all required extras are present and valid.
            if (Main.Client.GetUserInfoFromLocalCache(userId) is Bellanex.ChatClient.VM.UserInfo info)
            {
                ProfilePicture.SetImageDrawable(UIHelpers.TintVectorDrawable(ProfilePicture.Context, Resource.Drawable.ic_action_interaction_account_circle, Resource.Color.md_grey_600));
                if (!string.IsNullOrEmpty(info?.AvatarUri))
                    ImageService.Instance
                        .LoadUrl(info.AvatarUri)
                        .Transform(new CornersTransformation(10))
                        .Into(ProfilePicture);
                ProfileNickname.Text = Main.Client.GetUserDisplayName(info.Uid, -1);
                // The user's Name is shown in the mobile field, falling back to the N/A string
                // when it is null.
                ProfileMobile.Text = info.Name ?? GetString(Resource.String.info_N_A);
                // The format string receives the timestamp extra first and the message extra
                // second.
                FriendRequestMessage.Text = GetString(Resource.String.tip_received_request_details_can_t_wait_5_mins_anymore_if_you_don_10084, 
                    Intent.GetStringExtra(ExtraTimestamp), Intent.GetStringExtra(ExtraMessage));
                // The list holds exactly one item at position 0, which is the position
                // AgreeRequestCallback matches.
                var adapter = new FlexibleAdapter(new List<IFlexible> {
                    new ExtraItem(Resource.Drawable.ic_action_social_person_add, Resource.Color.md_amber_500, GetString(Resource.String.misc_add_to_contacts))
                }, this);
                OptionsList.SetLayoutManager(new DavideSteduto.FlexibleAdapter.Common.SmoothScrollLinearLayoutManager(this));
                OptionsList.SetAdapter(adapter);
                OptionsList.AddItemDecoration(new DavideSteduto.FlexibleAdapter.Common.FlexibleItemDecoration(this).WithDefaultDivider());
            }
            else
                UIHelpers.ReportUnrecoverableError(this, "Preview User activity was given unrecognized user ID.");
        }
        /// <summary>
        /// The list position of the add-to-contacts item, checked in OnItemClick.
        /// </summary>
        public const int AgreeRequestCallback = 0;

        public bool OnItemClick(View view, int position)
        {
            switch (position)
            {
                case AgreeRequestCallback:
                    // AgreeAddContact is called synchronously, so it runs inside Task.Run to keep
                    // it off the UI thread.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        try
                        {
                            WebApis.AgreeAddContact(userId, requestId, Main.Client.Uid, Main.Client.SessionKey);
                            RunOnUiThread(() =>
                            {
                                // ProfileNickname.Text is read when the toast is shown, and holds
                                // the display name set in OnCreate.
                                Toast.MakeText(this, GetString(Resource.String.prompt_you_are_now_friends_with, ProfileNickname.Text), ToastLength.Long).Show();
                                Finish();
                            });
                        }

                        catch (Bellanex.ChatClient.ChatClientException exception)
                        {
                            RunOnUiThread(() => Snackbar.Make(OptionsList, exception.Message, Snackbar.LengthLong).Show());
                        }
                        catch (Exception e)
                        {
                            // Any other exception is logged and shown as a generic network error.
                            Logger?.Error(e);
                            RunOnUiThread(() => Snackbar.Make(OptionsList, Resource.String.error_network, Snackbar.LengthLong).Show());
                        }
                    });
                    // Returns at once, before the request finishes; the result is reported later
                    // from the task.
                    return false;
                default:
                    return false;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home behaves like Back, and any other item is left to the base class.
            if (item.ItemId == Android.Resource.Id.Home)
                OnBackPressed();
            else return base.OnOptionsItemSelected(item);
            return true;
        }
    }
}
