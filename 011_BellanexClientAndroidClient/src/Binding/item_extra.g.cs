#pragma warning disable 1591

namespace Binding {
	
	
	internal sealed class item_extra : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.AppCompatImageView __ExtraItemIcon;
		
		private Android.Support.V7.Widget.AppCompatTextView __ExtraItemTitle;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public item_extra(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public item_extra(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView ExtraItemIcon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(global::Bellanex.Client.AndroidClient.Resource.Id.ExtraItemIcon, ref __ExtraItemIcon);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView ExtraItemTitle {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(global::Bellanex.Client.AndroidClient.Resource.Id.ExtraItemTitle, ref __ExtraItemTitle);
			}
		}
	}
}
