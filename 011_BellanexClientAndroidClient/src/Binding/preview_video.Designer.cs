using Bellanex.Client.AndroidClient;

namespace Binding
{
	partial class preview_video
	{
		public Com.Google.Android.Exoplayer2.UI.PlayerView PlayerView
		{
			get
			{
				return (Com.Google.Android.Exoplayer2.UI.PlayerView)FindTaggedView (Resource.Id.player);
			}
		}


        static preview_video()
        {
            Xamarin.Android.Design.TaggedViewsResolver.EnsureResources += TaggedViewsResolver_EnsureResources;
        }

        static void TaggedViewsResolver_EnsureResources()
        {
            Xamarin.Android.Design.TaggedViewsResolver.ResourceTypes.Add("RENVILIN.Client.AndroidApp.Resource+Id");
        }
    }
}
