/*
 * Fills the collapsed announcement view from the host chat's announcement once the activity
 * exists. The view references are taken in OnCreateView, so OnActivityCreated must come after it.
 */
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;

namespace Bellanex.Client.AndroidClient.Fragments
{
    /// <summary>
    /// The chat's announcement collapsed to its title and first line; the chat's display action
    /// opens the full board again.
    /// </summary>
    public class AnnouncementBoardPreview : Android.Support.V4.App.Fragment
    {
        private AppCompatTextView title;
        private AppCompatTextView body;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.announcement_board_preview, container, false);
            title = view.FindViewById<AppCompatTextView>(Resource.Id.AnnouncementPreviewTitle);
            body = view.FindViewById<AppCompatTextView>(Resource.Id.AnnouncementPreviewBody);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Outside a Chat activity, or with no announcement, the title and body keep the
            // layout's own text.
            var announcement = (Activity as Activities.Chat)?.Announcement;
            if (announcement == null)
            {
                return;
            }

            // An untitled announcement shows the default message title instead of an empty line.
            title.Text = string.IsNullOrEmpty(announcement.Title) ? GetString(Resource.String.message_title_default) : announcement.Title;
            body.Text = announcement.Content;
        }
    }
}
