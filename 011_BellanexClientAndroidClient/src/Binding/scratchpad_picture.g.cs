#pragma warning disable 1591

namespace Binding {
	
	
	internal sealed class scratchpad_picture : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.Design.Button.MaterialButton __RetakeButton;
		
		private Android.Support.Design.Button.MaterialButton __CancelButton;
		
		private Android.Support.Design.Button.MaterialButton __ConfirmButton;
		
		private Android.Support.V7.Widget.AppCompatImageView __ImagePreview;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public scratchpad_picture(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public scratchpad_picture(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton RetakeButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(global::Bellanex.Client.AndroidClient.Resource.Id.RetakeButton, ref __RetakeButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton CancelButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(global::Bellanex.Client.AndroidClient.Resource.Id.CancelButton, ref __CancelButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton ConfirmButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(global::Bellanex.Client.AndroidClient.Resource.Id.ConfirmButton, ref __ConfirmButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView ImagePreview {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(global::Bellanex.Client.AndroidClient.Resource.Id.ImagePreview, ref __ImagePreview);
			}
		}
	}
}
