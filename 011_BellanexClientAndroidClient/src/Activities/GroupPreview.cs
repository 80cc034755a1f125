/*
 * Shows a dialog-styled preview of a group, and of its school when one is given, built from values
 * passed in the launching Intent, and lets the user join the group. OnCreate reads the group ID
 * first and stops if it is absent. It then fills the icon and name, swapping the placeholder icon
 * for a rounded remote avatar when a URL is present, and hides the school section when no school
 * ID was passed. The join button sends the stored group ID and the link ID extra to the chat
 * client on a background task. It then opens the chat on the UI thread, or shows a snackbar if
 * joining fails.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Bellanex.Client.AndroidClient.Utilities;
using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Work;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Name = "com.bellanex.android.GroupPreviewActivity", Label = "@string/app_name", 
        Theme = "@style/Theme.MaterialComponents.Light.Dialog.MinWidth", 
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public partial class GroupPreview : AppCompatActivity
    {
        /// <summary>
        /// Intent keys callers must use: ExtraId and ExtraSchoolId are read as long extras, and the
        /// others are read as strings.
        /// </summary>
        public const string ExtraLinkId = "LinkID", ExtraId = "GroupID", ExtraName = "GroupName", ExtraAvatar = "GroupAvatar",
            ExtraSchoolId = "SchoolID", ExtraSchoolName = "SchoolName", ExtraSchoolAvatar = "SchoolAvatar";
        /// <summary>
        /// Set once in OnCreate and read later by OnJoinGroup from inside the background task.
        /// </summary>
        private long groupId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.group_class_preview);

            // -1 is also the default when the extra is absent, so a missing ID and an explicit -1
            // are treated alike. The return skips the rest of setup, including attaching the join
            // handler.
            if ((groupId = Intent.GetLongExtra(ExtraId, -1)) == -1)
            {
                UIHelpers.ReportUnrecoverableError(this, "Previewing group with ID -1.");
                return;
            }

            // The tinted vector icon is set first so that a placeholder remains when no avatar URL
            // was passed.
            GroupIcon.SetImageDrawable(UIHelpers.TintVectorDrawable(this, Resource.Drawable.ic_group_blocks_128, Resource.Color.md_grey_600));
            var groupAvatar = Intent.GetStringExtra(ExtraAvatar);
            if (!string.IsNullOrEmpty(groupAvatar))
                ImageService.Instance.LoadUrl(groupAvatar).Transform(new CornersTransformation(10)).Into(GroupIcon);
            GroupName.Text = Intent.GetStringExtra(ExtraName);

            // Only the school ID decides whether the section is shown; the school name and avatar
            // extras are not checked separately.
            if (Intent.GetLongExtra(ExtraSchoolId, -1) == -1)
                SchoolIcon.Visibility = SchoolName.Visibility = SchoolSectionHeader.Visibility = ViewStates.Gone;
            else
            {
                SchoolIcon.SetImageResource(Resource.Drawable.ic_school_142px);
                var schoolAvatar = Intent.GetStringExtra(ExtraSchoolAvatar);
                if (!string.IsNullOrEmpty(schoolAvatar))
                    ImageService.Instance.LoadUrl(schoolAvatar).Transform(new CornersTransformation(10)).Into(SchoolIcon);
                SchoolName.Text = Intent.GetStringExtra(ExtraSchoolName);
            }

            JoinGroup.Click += OnJoinGroup;
        }

        private void OnJoinGroup(object sender, EventArgs e)
        {
            // Task.Run keeps the network call off the UI thread, so every view change inside it
            // goes back through RunOnUiThread.
            Task.Run(async () =>
            {
                try
                {
                    // ConfigureAwait(false) lets the continuation run on a pool thread, which is
                    // why starting the chat below is marshalled to the UI thread.
                    var result = await Main.Client.JoinGroupByBarcode(groupId, Intent.GetStringExtra(ExtraLinkId)).ConfigureAwait(false);
                    RunOnUiThread(() =>
                    {
                        // Opens the chat for the group ID returned by the server, then finishes so
                        // that Back does not return to this preview.
                        StartActivity(new Intent(this, typeof(Chat)).PutExtra("ID", result.GID).PutExtra("Type", (int)Interfaces.UidType.GroupChat));
                        Finish();
                    });
                }
                catch (ChatClient.ChatClientException exception)
                {
                    RunOnUiThread(() => Snackbar.Make(JoinGroup, exception.Message, Snackbar.LengthLong).Show());
                }
                catch
                {
                    // Any failure other than a ChatClientException is shown as an expired link,
                    // whatever its actual cause.
                    RunOnUiThread(() => Snackbar.Make(JoinGroup, Resource.String.prompt_group_preview_link_expired, Snackbar.LengthLong).Show());
                }
            });
        }
    }
}
