using System;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using Java.Net;
using NLog;
using System.IO;
using Android.Net;
using Environment = System.Environment;

namespace Bellanex.Client.AndroidClient.Utilities
{
    public static class FileHelpers
    {
        #region URI manipulation

        // https://developer.android.com/training/data-storage/use-cases#recommended-approach

        private const string ExternalStorageProvider = "com.android.externalstorage.documents";
        private const string DownloadProvider = "com.android.providers.downloads.documents";
        private const string MediaProvider = "com.android.providers.media.documents";

        /// <summary>
        /// Gets the MIME type of the specified URI from file extension. Returns
        /// "application/octet-stream" if unable to discern.
        /// </summary>
        /// <param name="uri">The URI to process.</param>
        /// <returns>MIME type of the URI</returns>
        public static string GetMimeFromExtension(Android.Net.Uri uri)
        {
            return GetMimeFromExtension(uri.ToString());
        }

        /// <summary>
        /// Any failure, or a path with no extension, yields "application/octet-stream".
        /// </summary>
        public static string GetMimeFromExtension(string path)
        {
            try
            {
                var extension = System.IO.Path.GetExtension(path);
                if (extension != null && !string.IsNullOrEmpty(extension))
                    return MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension.TrimStart('.')) ?? "application/octet-stream";

                // Fire the below fallback handler anyway.
                throw new InvalidOperationException();
            }
            catch
            {
                return "application/octet-stream";
            }
        }

        /// <summary>
        /// "a/photo.jpg" gives ("photo.jpg", "JPG"). "a/data" gives ("data.bin", "BIN"). The
        /// extension is returned without its dot and in uppercase.
        /// </summary>
        public static (string, string) GetFileNameExtension(string path)
        {
            // path could be a physical path or an arbitrary URI
            // whichever it is, we only need the file name and its format.
            var displayName = System.IO.Path.GetFileName(path);
            // A path that ends in a separator has no file name, so the upload is refused.
            if (string.IsNullOrEmpty(displayName))
                throw new Bellanex.ChatClient.ChatClientException("上传失败，无法获取已选文件名。");

            string extension = System.IO.Path.GetExtension(path);
            if (string.IsNullOrEmpty(extension))
            {
                displayName += ".bin";
                extension = "BIN";
            }
            else extension = extension.Substring(1);

            return (displayName, extension.ToUpperInvariant());
        }
        #endregion
        #region GUID retrieval
        /// <summary>
        /// Overwrites any earlier value. Write failures are only logged.
        /// </summary>
        public static void SaveGUID(string guid)
        {
            var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "AppInsId.txt");
            try
            {
                File.WriteAllText(path, guid);
            }
            catch (Exception ex)
            {
                Logger?.Warn(ex, "Unable to save App Instance GUID to file.");
            }
        }
        #endregion

        #region Download Cache Mangement
        private const string ConvertedCache = "Converted";

        /// <summary>
        /// If the subfolder cannot be created, the cache root is used instead.
        /// </summary>
        public static string GetMediaCacheDir(Context context)
        {
            try
            {
                var path = System.IO.Path.Combine(context.CacheDir.AbsolutePath, ConvertedCache);
                Directory.CreateDirectory(path);
                return path;
            }
            catch (Exception ex)
            {
                Logger?.Error(ex);
                return context.CacheDir.AbsolutePath;
            }
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion

        /// <summary>
        /// Checks the file name against a provided subject. If the file name is
        /// found in the subject, return it with its file extension, otherwise
        /// return the original subject.
        /// </summary>
        /// <returns>The file name.</returns>
        /// <param name="path">Original file path or uri</param>
        /// <param name="subject">Pivot file name</param>
        public static (bool, string) ExtractFileName(string path, string subject)
        {
            // The stem is tried before the full name. Example: path "/x/report.pdf" with subject
            // "Re: report" gives (true, "report.pdf").
            var shortFileName = System.IO.Path.GetFileNameWithoutExtension(path);
            if (shortFileName != null &&
                subject.IndexOf(shortFileName, StringComparison.Ordinal) != -1)
                return (true, shortFileName + System.IO.Path.GetExtension(path));
            var fullFileName = System.IO.Path.GetFileName(path);
            if (fullFileName != null &&
                subject.IndexOf(fullFileName, StringComparison.Ordinal) != -1)
                return (true, fullFileName);

            return (false, subject);
        }
    }
}
