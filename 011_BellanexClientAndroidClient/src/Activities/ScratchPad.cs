/*
 * Runs one of three short flows chosen by the "Mode" extra and then finishes. Camera mode takes a
 * photo in the background, stores its path in Path, and swaps in the ScratchPadPicture fragment.
 * Link mode decodes the given URL, and scan mode reads a QR code and then decodes its text the
 * same way. A decoded user opens UserInfo and a decoded group opens GroupPreview, in both cases
 * finishing this activity. Background work shows the progress bar and posts every view change back
 * to the UI thread with RunOnUiThread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Bellanex.ChatClient;
using Bellanex.Client.AndroidClient.Fragments;
using Bellanex.Interfaces;
using NLog;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ZXing.Mobile;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// What ScratchPad is started for, passed as the int extra "Mode".
    /// </summary>
    public enum ScratchPadModes
    {
        /// <summary>
        /// Takes a picture, previews it in ScratchPadPicture and returns its file under "Path".
        /// </summary>
        Camera = 1,

        /// <summary>
        /// Opens the app link given under "URL": a user's profile or a group's preview.
        /// </summary>
        Link = 2,

        /// <summary>
        /// Scans a QR code with the camera and opens the app link it holds.
        /// </summary>
        IncomingLink = 3,
    }

    [Activity(Name = "com.bellanex.android.ScratchPadActivity", Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ScratchPad : AppCompatActivity
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The picture last taken in camera mode; ScratchPadPicture previews and returns it.
        /// </summary>
        public string Path { get; private set; }

        private ProgressBar ScratchPadProgress => FindViewById<ProgressBar>(Resource.Id.ScratchPadProgress);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.scratchpad);

            // A missing extra reads as 0, which matches no mode, so the activity finishes at once
            // with no result set.
            switch ((ScratchPadModes)Intent.GetIntExtra("Mode", 0))
            {
                case ScratchPadModes.Camera:
                    Continue();
                    break;
                case ScratchPadModes.Link:
                    OpenLink(Intent.GetStringExtra("URL"));
                    break;
                case ScratchPadModes.IncomingLink:
                    ScanCode();
                    break;
                default:
                    Finish();
                    break;
            }
        }

        /// <summary>
        /// Takes a (new) picture. Backing out of the camera ends the scratch pad with Canceled.
        /// </summary>
        public void Continue()
        {
            ScratchPadProgress.Visibility = ViewStates.Visible;
            Task.Run(async () =>
            {
                MediaFile photo = null;
                try
                {
                    // The file is named from local time to the second, so two shots taken in the
                    // same second get the same name.
                    photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Directory = "ScratchPad",
                        Name = $"{DateTime.Now:yyyyMMdd-HHmmss}.jpg",
                    }).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // The error is only logged and photo stays null, so a failed capture ends the
                    // same way as one the user backed out of.
                    Logger?.Error(ex);
                }

                RunOnUiThread(() =>
                {
                    ScratchPadProgress.Visibility = ViewStates.Gone;
                    if (photo == null)
                    {
                        SetResult(Result.Canceled);
                        Finish();
                        return;
                    }

                    // Path is set before the synchronous CommitNow so that the new fragment can
                    // read it as soon as it is created.
                    Path = photo.Path;
                    SupportFragmentManager.BeginTransaction().Replace(Resource.Id.ScratchPadContainer, new ScratchPadPicture()).CommitNow();
                });
            });
        }

        private void ScanCode()
        {
            var scanner = new MobileBarcodeScanner();
            Task.Run(async () =>
            {
                // Only QR_CODE is listed, so other barcode formats are not reported as results.
                var result = await scanner.Scan(new MobileBarcodeScanningOptions
                {
                    PossibleFormats = new List<ZXing.BarcodeFormat> { ZXing.BarcodeFormat.QR_CODE }
                }).ConfigureAwait(false);

                RunOnUiThread(() =>
                {
                    // A null result means the scan ended with no code, for example when the user
                    // backs out.
                    if (result == null)
                    {
                        Toast.MakeText(this, Resource.String.error_no_qr_code_detected, ToastLength.Short).Show();
                        Finish();
                        return;
                    }

                    // This runs on the UI thread, which OpenLink needs because it shows the
                    // progress bar before it starts its own task.
                    OpenLink(result.Text);
                });
            });
        }

        /// <summary>
        /// Links that are neither a user nor a group, and links that cannot be decoded, end in
        /// the incorrect-link dialog.
        /// </summary>
        private void OpenLink(string url)
        {
            ScratchPadProgress.Visibility = ViewStates.Visible;
            Task.Run(async () =>
            {
                try
                {
                    // A null or malformed URL makes the Uri constructor throw; the general catch
                    // below logs it and shows the incorrect-link dialog. A Link start with no
                    // "URL" extra, for example, ends there.
                    var (id, link) = await Main.Client.DecodeLink(new Uri(url)).ConfigureAwait(false);
                    // The kind of target is read from the decoded link, while the id returned with
                    // it is passed on only for groups.
                    switch (ViewModelClient.BarcodeLinkToUidType(link))
                    {
                        case UidType.User:
                            var userInfo = Main.Client.BarcodeLinkToUserInfo(link);
                            RunOnUiThread(() =>
                            {
                                StartActivity(new Intent(this, typeof(UserInfo)).PutExtra(UserInfo.ExtraUserId, userInfo.Uid));
                                Finish();
                            });
                            // Returning here skips the fall-through error dialog below; Finish
                            // runs later on the UI thread.
                            return;
                        case UidType.GroupChat:
                            var group = Main.Client.BarcodeLinkToGroupInfo(link);
                            RunOnUiThread(() =>
                            {
                                StartActivity(new Intent(this, typeof(GroupPreview))
                                    .PutExtra(GroupPreview.ExtraLinkId, id)
                                    .PutExtra(GroupPreview.ExtraId, group.ChatGroup.GID)
                                    .PutExtra(GroupPreview.ExtraName, group.ChatGroup.OriginalName)
                                    .PutExtra(GroupPreview.ExtraAvatar, group.ChatGroup.Avatar)
                                    .PutExtra(GroupPreview.ExtraSchoolId, group.School?.SchooldID ?? -1L)
                                    .PutExtra(GroupPreview.ExtraSchoolName, group.School?.DisplayName));
                                Finish();
                            });
                            return;
                    }

                    // Any type other than User or GroupChat falls out of the switch and gets this
                    // generic message.
                    RunOnUiThread(() => ShowLinkError(GetString(Resource.String.text_dialog_incorrect_link)));
                }
                catch (ChatClientException exception)
                {
                    // Errors from the chat client show their own message and are not logged.
                    RunOnUiThread(() => ShowLinkError(exception.Message));
                }
                catch (Exception exception)
                {
                    Logger?.Error(exception);
                    RunOnUiThread(() => ShowLinkError(GetString(Resource.String.text_dialog_incorrect_link)));
                }
            });
        }

        private void ShowLinkError(string message)
        {
            ScratchPadProgress.Visibility = ViewStates.Gone;
            // The dialog cannot be dismissed by Back or by tapping outside, so OK, which finishes
            // the activity, is the only way out.
            new AlertDialog.Builder(this).SetCancelable(false).SetIcon(Resource.Mipmap.ic_launcher_round)
                .SetTitle(Resource.String.text_dialog_execution_fail).SetMessage(message)
                .SetPositiveButton(Resource.String.text_dialog_button_ok, (sender, args) => Finish()).Show();
        }
    }
}
