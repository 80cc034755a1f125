using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Java.Net;
using NLog;

namespace Bellanex.Client.AndroidClient.Utilities
{
    /// <summary>
    /// Hands file downloads to the system Download Manager, which keeps running and notifying after
    /// the app leaves the foreground.
    /// </summary>
    public static class DownloadHelpers
    {
        /// <summary>
        /// Download using built-in Android Download Manager API.
        /// </summary>
        /// <param name="url">File URL</param>
        /// <param name="fileName">File Name displayed to user. If <see langword="null"/>, a
        /// timestamp-based file name will be used.</param>
        /// <param name="publicDirectory">Destination save directory. If <see langword="null"/>,
        /// the value of <see cref="Android.OS.Environment.DirectoryDownloads"/> will be used.</param>
        /// <param name="isMedia">Whether the file is a media file which will be displayed in Media Gallery.
        /// Takes effect only on devices running low API versions.</param>
        /// <returns>Download ID</returns>
        public static long Enqueue(Context context, string url, string fileName = null,
            string publicDirectory = null, bool isMedia = false)
        {
            var uri = Android.Net.Uri.Parse(url);

            if (fileName == null)
            {
                var extension = System.IO.Path.GetExtension(url);
                // The default name is the local time to the second in yyyyMMdd-HHmmss form plus
                // the URL's extension. Two default-named downloads started in the same second get
                // the same name.
                fileName = extension != null
                    ? DateTime.Now.ToString("yyyyMMdd-HHmmss") + extension
                    : $"{DateTime.Now:yyyyMMdd-HHmmss}.bin";
            }

            if (publicDirectory == null)
            {
                publicDirectory = Android.OS.Environment.DirectoryDownloads;
            }

            var manager = (DownloadManager)context.GetSystemService(Context.DownloadService);
            var request = new DownloadManager.Request(uri);

            // The file is saved to publicDirectory/velvolix/fileName. A file with the same name
            // there is overwritten, so a caller passing fileName must keep it unique.
            request.SetTitle(fileName).SetDescription("道业惑附件")
                   .SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted)
                   .SetDestinationInExternalPublicDir(publicDirectory, System.IO.Path.Combine("velvolix", fileName));

            // Both legacy flags below are applied only on SDK versions under 29.
            if ((int)Build.VERSION.SdkInt < 29) // Targeting 29 deprecated requisite
            {
                // Enable downloads to appear in Downloads Manager
                // https://android.googlesource.com/platform/packages/apps/DownloadProvider/+/android-10.0.0_r6/src/com/android/providers/downloads/Downloads.java#470
                request.SetVisibleInDownloadsUi(true);
            }

            // Media scanning is requested only when the caller marks the file as media.
            if ((int)Build.VERSION.SdkInt < 29 && isMedia)
            {
                // Enable downloads to appear in Image Gallery
                // https://android.googlesource.com/platform/packages/apps/DownloadProvider/+/android-10.0.0_r6/src/com/android/providers/downloads/Downloads.java#245
                request.AllowScanningByMediaScanner();
            }

            // https://android.googlesource.com/platform/packages/apps/DownloadProvider/+/android-10.0.0_r6/src/com/android/providers/downloads/Constants.java#214
            // 公共目录下文件名相同将被覆盖，因此需要注意文件名的唯一性。
            // 目录不存在将被自动创建。
            // https://android.googlesource.com/platform/packages/apps/DownloadProvider/+/android-10.0.0_r6/src/com/android/providers/downloads/Constants.java#207
            return manager.Enqueue(request);
        }
    }
}
