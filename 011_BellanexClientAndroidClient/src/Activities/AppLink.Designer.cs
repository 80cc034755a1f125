namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.link_handler: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class AppLink
    {
        public Android.Support.V7.Widget.AppCompatTextView AppLinkNotes => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.AppLinkNotes);

        public Android.Support.V7.Widget.AppCompatImageView AppIcon => FindViewById<Android.Support.V7.Widget.AppCompatImageView>(Resource.Id.AppIcon);

        public Android.Widget.ProgressBar ProgressBar => FindViewById<Android.Widget.ProgressBar>(Resource.Id.ProgressBar);
    }
}
