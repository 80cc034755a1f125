using System;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Support.Design.Button;
using Android.Support.V7.Widget;
using Android.Views;
using Bellanex.ChatClient.VM;
using NLog;

namespace Bellanex.Client.AndroidClient.Fragments
{
    /// <summary>
    /// The chat's announcement in full, above the messages: confirming it where it asks for
    /// confirmation, the members' responses, and collapsing it to the preview.
    /// </summary>
    public class AnnouncementBoard : Android.Support.V4.App.Fragment
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private ZhihuiInfo announcement;

        private AppCompatTextView title;
        private AppCompatTextView content;
        private MaterialButton confirm;
        private MaterialButton responses;
        private AppCompatImageButton collapse;

        /// <summary>
        /// Raised after the board is collapsed; the chat then shows the preview in its place.
        /// </summary>
        public event EventHandler OnCollapse;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.announcement_board, container, false);
            title = view.FindViewById<AppCompatTextView>(Resource.Id.AnnouncementBoardTitle);
            content = view.FindViewById<AppCompatTextView>(Resource.Id.AnnouncementBoardContent);
            confirm = view.FindViewById<MaterialButton>(Resource.Id.AnnouncementBoardConfirm);
            responses = view.FindViewById<MaterialButton>(Resource.Id.AnnouncementBoardResponses);
            collapse = view.FindViewById<AppCompatImageButton>(Resource.Id.AnnouncementBoardCollapse);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            announcement = (Activity as Activities.Chat)?.Announcement;
            if (announcement == null)
            {
                return;
            }

            title.Text = string.IsNullOrEmpty(announcement.Title) ? GetString(Resource.String.message_title_default) : announcement.Title;
            content.Text = announcement.Content;
            // Only an announcement that asks for confirmation, and is not yet confirmed, offers it.
            confirm.Visibility = announcement.RequiresConfirmation
                && Main.Client.GetSelfResponse(announcement.ZhihuiID) != ResponseType.Acknowledged
                    ? ViewStates.Visible
                    : ViewStates.Gone;

            confirm.Click += OnConfirmClicked;
            responses.Click += OnResponsesClicked;
            collapse.Click += OnCollapseClicked;
        }

        private void OnConfirmClicked(object sender, EventArgs e)
        {
            confirm.Enabled = false;
            var id = announcement.ZhihuiID;
            Task.Run(() =>
            {
                try
                {
                    Main.Client.AcknowledgeAnnouncement(id);
                    Activity?.RunOnUiThread(() => confirm.Visibility = ViewStates.Gone);
                }
                catch (Exception ex)
                {
                    Logger?.Error(ex);
                    Activity?.RunOnUiThread(() => confirm.Enabled = true);
                }
            });
        }

        private void OnResponsesClicked(object sender, EventArgs e)
        {
            StartActivity(new Intent(Activity, typeof(Activities.AnnouncementResponses))
                .PutExtra(Activities.AnnouncementResponses.ExtraAnnouncementId, announcement.ZhihuiID)
                .PutExtra(Activities.AnnouncementResponses.ExtraGroupId, announcement.ChatId));
        }

        /// <summary>
        /// Expand is set to 0 before the chat toggles, so the preview is shown, and the
        /// visibility is kept through the client.
        /// </summary>
        private void OnCollapseClicked(object sender, EventArgs e)
        {
            announcement.Expand = 0;
            Main.Client.ToggleAnnouncementVisibility(announcement.ZhihuiID, false);
            OnCollapse?.Invoke(this, EventArgs.Empty);
        }
    }
}
