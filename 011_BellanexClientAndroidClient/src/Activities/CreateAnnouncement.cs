/*
 * Posts an announcement to the session named in the launching intent. OnCreate reads the session
 * id and type and reports an unrecoverable error when the id is absent. The confirm menu item
 * calls Post, which checks that the title and body are filled in and builds a request that targets
 * either the group or the single other party. The request goes to Main.Client.PostAnnouncement on
 * a worker thread. A non-null reply closes the screen with a result; a null reply or an exception
 * shows a Snackbar and enables the editors again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AccessPoint.API.Models;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Bellanex.ChatClient;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Interfaces;
using NLog;

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Writes an announcement for the session given under "ID" and "Type" and posts it. The title,
    /// the body, the announcement's id ("ID") and its chat ("GroupID") go back to Chat, which
    /// posts the announcement message into the session.
    /// </summary>
    [Activity(Name = "com.bellanex.android.CreateAnnouncementActivity", Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CreateAnnouncement : AppCompatActivity
    {
        /// <summary>
        /// The same key also carries the posted announcement's id in the result, so its meaning
        /// depends on the direction of the intent.
        /// </summary>
        public const string ExtraSessionId = "ID";
        public const string ExtraSessionType = "Type";

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private long sessionId;
        private UidType sessionType;

        private TextInputLayout AnnouncementTitle => FindViewById<TextInputLayout>(Resource.Id.AnnouncementTitle);

        private TextInputLayout AnnouncementContent => FindViewById<TextInputLayout>(Resource.Id.AnnouncementContent);

        private ContentLoadingProgressBar AnnouncementProgress => FindViewById<ContentLoadingProgressBar>(Resource.Id.AnnouncementProgress);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.create_announcement);
            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.title_announcement);

            sessionId = Intent.GetLongExtra(ExtraSessionId, -1);
            // A missing type is read as a group chat.
            sessionType = (UidType)Intent.GetIntExtra(ExtraSessionType, (int)UidType.GroupChat);
            // -1 is the default passed above, so it marks an intent that carried no id.
            if (sessionId == -1)
            {
                UIHelpers.ReportUnrecoverableError(this, "Session ID is missing.");
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.generic_confirm, menu);
            // The shared confirm menu also has a search item, which this screen has no use for.
            menu.FindItem(Resource.Id.action_search).SetVisible(false);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // The up arrow in the action bar behaves like the back button.
                    OnBackPressed();
                    return true;
                case Resource.Id.action_confirm:
                    Post();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        private void Post()
        {
            UIHelpers.HideKeyboard(this);
            // Both texts are trimmed, so text made only of spaces counts as empty; the title is
            // checked first.
            var title = AnnouncementTitle.EditText.Text.Trim();
            var body = AnnouncementContent.EditText.Text.Trim();
            if (string.IsNullOrEmpty(title))
            {
                AnnouncementTitle.EditText.Error = GetString(Resource.String.alert_error_empty);
                return;
            }
            if (string.IsNullOrEmpty(body))
            {
                AnnouncementContent.EditText.Error = GetString(Resource.String.alert_error_empty);
                return;
            }

            // A group announcement goes to the group; in a one-to-one session the other party is
            // the one receiver.
            var request = new APISendNotification
            {
                Title = title,
                Content = body,
                ChatGroup_ID = sessionType == UidType.GroupChat ? sessionId : 0,
                Receivers = sessionType == UidType.GroupChat
                    ? new List<APICreateGroupChatItem>()
                    : new List<APICreateGroupChatItem> { new APICreateGroupChatItem { Uid = sessionId, UidType = (byte)sessionType } },
            };

            // The inputs are disabled and the progress is shown for as long as the request runs.
            AnnouncementTitle.Enabled = AnnouncementContent.Enabled = false;
            AnnouncementProgress.Visibility = ViewStates.Visible;
            Task.Run(() =>
            {
                try
                {
                    // A null reply is treated as a failure and falls through to the generic
                    // message below.
                    var announcement = Main.Client.PostAnnouncement(request);
                    if (announcement != null)
                    {
                        RunOnUiThread(() =>
                        {
                            // The announcement's ZhihuiID and ChatId come from the server reply,
                            // while the title and body are the texts that were sent.
                            SetResult(Result.Ok, new Intent()
                                .PutExtra("Title", title)
                                .PutExtra("Body", body)
                                .PutExtra(ExtraSessionId, announcement.ZhihuiID)
                                .PutExtra("GroupID", announcement.ChatId));
                            Finish();
                        });
                        // Returning skips the re-enable step below, since the screen is closing.
                        return;
                    }
                    RunOnUiThread(() => Snackbar.Make(AnnouncementContent, Resource.String.alert_error_unknown, Snackbar.LengthLong).Show());
                }
                catch (ChatClientException ex)
                {
                    RunOnUiThread(() => Snackbar.Make(AnnouncementContent, ex.Message, Snackbar.LengthLong).Show());
                }
                catch (Exception ex)
                {
                    Logger?.Error(ex);
                    RunOnUiThread(() => Snackbar.Make(AnnouncementContent, Resource.String.alert_error_unknown, Snackbar.LengthLong).Show());
                }
                // Reached after a null reply or after either exception, so the user can edit and
                // post again.
                RunOnUiThread(() =>
                {
                    AnnouncementTitle.Enabled = AnnouncementContent.Enabled = true;
                    AnnouncementProgress.Visibility = ViewStates.Invisible;
                });
            });
        }
    }
}
