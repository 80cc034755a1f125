#pragma warning disable 1591

namespace Binding {
	
	
	internal sealed partial class preview_video : Xamarin.Android.Design.LayoutBinding {
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public preview_video(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public preview_video(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
	}
}
