namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.share_link: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class ShareFileHandler
    {
        public Android.Support.Design.Widget.BottomNavigationView RecipientsNavigation => FindViewById<Android.Support.Design.Widget.BottomNavigationView>(Resource.Id.RecipientsNavigation);

        public Android.Support.V4.View.ViewPager RecipientsPager => FindViewById<Android.Support.V4.View.ViewPager>(Resource.Id.RecipientsPager);

        public Android.Support.V7.Widget.AppCompatImageView PreviewIcon => FindViewById<Android.Support.V7.Widget.AppCompatImageView>(Resource.Id.PreviewIcon);

        public Android.Support.V7.Widget.AppCompatTextView PreviewTitle => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.PreviewTitle);

        public Android.Support.V7.Widget.AppCompatTextView PreviewSummary => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.PreviewSummary);
    }
}
