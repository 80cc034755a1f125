#pragma warning disable 1591

namespace Binding {
	
	
	internal sealed class voice_player : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.AppCompatImageButton __AudioPlay;
		
		private Android.Support.V7.Widget.AppCompatSeekBar __AudioProgress;
		
		private Android.Support.V7.Widget.AppCompatTextView __Duration;
		
		private Android.Support.V7.Widget.AppCompatTextView __Timestamp;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public voice_player(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public voice_player(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageButton AudioPlay {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageButton>(global::Bellanex.Client.AndroidClient.Resource.Id.AudioPlay, ref __AudioPlay);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatSeekBar AudioProgress {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatSeekBar>(global::Bellanex.Client.AndroidClient.Resource.Id.AudioProgress, ref __AudioProgress);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView Duration {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(global::Bellanex.Client.AndroidClient.Resource.Id.Duration, ref __Duration);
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
