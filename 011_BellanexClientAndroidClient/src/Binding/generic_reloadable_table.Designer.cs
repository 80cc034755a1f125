namespace Binding
{
	partial class generic_reloadable_table
	{
		public Android.Support.V7.Widget.Toolbar Toolbar
		{
			get
			{
				return (Android.Support.V7.Widget.Toolbar)FindTaggedView (Resource.Id.toolbar);
			}
		}

		public Durdle.Views.ReloadableRecyclerView ReloadableTable
		{
			get
			{
				return (Durdle.Views.ReloadableRecyclerView)FindTaggedView (Resource.Id.table);
			}
		}

		public Android.Support.V4.Widget.SwipeRefreshLayout ReloadableRefresher
		{
			get
			{
				return (Android.Support.V4.Widget.SwipeRefreshLayout)FindTaggedView (Resource.Id.refresher);
			}
		}


        static generic_reloadable_table()
        {
            Xamarin.Android.Design.TaggedViewsResolver.EnsureResources += TaggedViewsResolver_EnsureResources;
        }

        static void TaggedViewsResolver_EnsureResources()
        {
            Xamarin.Android.Design.TaggedViewsResolver.ResourceTypes.Add("RENVILIN.Client.AndroidApp.Resource+Id");
        }
    }
}
