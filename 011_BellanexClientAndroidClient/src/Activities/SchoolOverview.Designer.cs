namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.school_dashboard: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class SchoolOverview
    {
        public Android.Support.Design.Widget.BottomNavigationView SchoolOverviewNavigation => FindViewById<Android.Support.Design.Widget.BottomNavigationView>(Resource.Id.SchoolOverviewNavigation);

        public Android.Support.V4.View.ViewPager SchoolOverviewPager => FindViewById<Android.Support.V4.View.ViewPager>(Resource.Id.SchoolOverviewPager);
    }
}
