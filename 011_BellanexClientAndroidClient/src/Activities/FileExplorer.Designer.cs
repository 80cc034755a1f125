namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.single_file_browser: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class FileExplorer
    {
        public Android.Support.V7.Widget.AppCompatTextView BundledFileName => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.BundledFileName);

        public Android.Support.V7.Widget.AppCompatTextView BundledFileSize => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.BundledFileSize);

        public Android.Support.V7.Widget.AppCompatImageView BundledFilesIcon => FindViewById<Android.Support.V7.Widget.AppCompatImageView>(Resource.Id.BundledFilesIcon);

        public Android.Support.Design.Button.MaterialButton OpenWith => FindViewById<Android.Support.Design.Button.MaterialButton>(Resource.Id.OpenWith);

        public Android.Support.Design.Button.MaterialButton CopyToDocuments => FindViewById<Android.Support.Design.Button.MaterialButton>(Resource.Id.CopyToDocuments);

        public Android.Support.Design.Button.MaterialButton RetryDownload => FindViewById<Android.Support.Design.Button.MaterialButton>(Resource.Id.RetryDownload);

        public Android.Widget.ProgressBar ProgressBar => FindViewById<Android.Widget.ProgressBar>(Resource.Id.ProgressBar);
    }
}
