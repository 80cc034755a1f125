namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.recipients: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class SelectRecipients
    {
        public Android.Support.Design.Widget.BottomNavigationView RecipientsNavigation => FindViewById<Android.Support.Design.Widget.BottomNavigationView>(Resource.Id.RecipientsNavigation);

        public Android.Support.V4.View.ViewPager RecipientsPager => FindViewById<Android.Support.V4.View.ViewPager>(Resource.Id.RecipientsPager);
    }
}
