#pragma warning disable 1591

namespace Binding {
	
	
	internal sealed class item_preference : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.AppCompatImageView __SwitchIcon;
		
		private Android.Support.V7.Widget.AppCompatTextView __SwitchTitle;
		
		private Android.Support.V7.Widget.AppCompatTextView __SwitchDescription;
		
		private Android.Support.V7.Widget.SwitchCompat __SwitchWidget;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public item_preference(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public item_preference(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView SwitchIcon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(global::Bellanex.Client.AndroidClient.Resource.Id.SwitchIcon, ref __SwitchIcon);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView SwitchTitle {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(global::Bellanex.Client.AndroidClient.Resource.Id.SwitchTitle, ref __SwitchTitle);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView SwitchDescription {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(global::Bellanex.Client.AndroidClient.Resource.Id.SwitchDescription, ref __SwitchDescription);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.SwitchCompat SwitchWidget {
			get {
				return this.FindView<Android.Support.V7.Widget.SwitchCompat>(global::Bellanex.Client.AndroidClient.Resource.Id.SwitchWidget, ref __SwitchWidget);
			}
		}
	}
}
