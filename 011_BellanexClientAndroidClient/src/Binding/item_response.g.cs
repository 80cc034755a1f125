#pragma warning disable 1591

namespace Binding {
	
	
	internal sealed class item_response : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.AppCompatImageView __ProfileIcon;
		
		private Android.Support.V7.Widget.AppCompatTextView __DisplayName;
		
		private Android.Support.V7.Widget.AppCompatTextView __ReadStatus;
		
		private Android.Support.V7.Widget.AppCompatTextView __Timestamp;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public item_response(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public item_response(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView ProfileIcon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(global::Bellanex.Client.AndroidClient.Resource.Id.ProfileIcon, ref __ProfileIcon);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView DisplayName {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(global::Bellanex.Client.AndroidClient.Resource.Id.DisplayName, ref __DisplayName);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView ReadStatus {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(global::Bellanex.Client.AndroidClient.Resource.Id.ReadStatus, ref __ReadStatus);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView Timestamp {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(global::Bellanex.Client.AndroidClient.Resource.Id.Timestamp, ref __Timestamp);
			}
		}
	}
}
