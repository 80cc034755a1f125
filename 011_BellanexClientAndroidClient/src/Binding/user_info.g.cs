#pragma warning disable 1591

namespace Binding {
	
	
	internal sealed class user_info : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.RecyclerView __SessionOptionsList;
		
		private Android.Support.Design.Button.MaterialButton __MessageButton;
		
		private Android.Support.Design.Button.MaterialButton __ClearHistoryButton;
		
		private Android.Support.Design.Button.MaterialButton __DeleteContactButton;
		
		private Android.Support.V7.Widget.CardView __ProfileCard;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public user_info(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public user_info(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.RecyclerView SessionOptionsList {
			get {
				return this.FindView<Android.Support.V7.Widget.RecyclerView>(global::Bellanex.Client.AndroidClient.Resource.Id.SessionOptionsList, ref __SessionOptionsList);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton MessageButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(global::Bellanex.Client.AndroidClient.Resource.Id.MessageButton, ref __MessageButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton ClearHistoryButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(global::Bellanex.Client.AndroidClient.Resource.Id.ClearHistoryButton, ref __ClearHistoryButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton DeleteContactButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(global::Bellanex.Client.AndroidClient.Resource.Id.DeleteContactButton, ref __DeleteContactButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.CardView ProfileCard {
			get {
				return this.FindView<Android.Support.V7.Widget.CardView>(global::Bellanex.Client.AndroidClient.Resource.Id.ProfileCard, ref __ProfileCard);
			}
		}
	}
}
