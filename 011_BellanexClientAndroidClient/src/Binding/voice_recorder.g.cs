#pragma warning disable 1591

namespace Binding {
	
	
	internal sealed class voice_recorder : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.AppCompatImageButton __Record;
		
		private Android.Support.V7.Widget.AppCompatTextView __RecordHelp;
		
		private Android.Support.V7.Widget.AppCompatImageButton __Play;
		
		private Android.Support.V7.Widget.AppCompatTextView __PlayHelp;
		
		private Android.Support.V7.Widget.AppCompatImageButton __Send;
		
		private Android.Support.V7.Widget.AppCompatTextView __SendHelp;
		
		private Android.Support.V7.Widget.AppCompatCheckBox __ShowHelp;
		
		private Android.Support.V7.Widget.AppCompatCheckBox __AutoRecord;
		
		private Android.Widget.ProgressBar __VolumeBar;
		
		private Android.Support.V7.Widget.AppCompatTextView __VolumeBarHelp;
		
		private Android.Support.V7.Widget.AppCompatTextView __Duration;
		
		private Android.Support.V7.Widget.AppCompatTextView __Timestamp;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public voice_recorder(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public voice_recorder(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageButton Record {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageButton>(global::Bellanex.Client.AndroidClient.Resource.Id.Record, ref __Record);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView RecordHelp {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(global::Bellanex.Client.AndroidClient.Resource.Id.RecordHelp, ref __RecordHelp);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageButton Play {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageButton>(global::Bellanex.Client.AndroidClient.Resource.Id.Play, ref __Play);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView PlayHelp {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(global::Bellanex.Client.AndroidClient.Resource.Id.PlayHelp, ref __PlayHelp);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageButton Send {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageButton>(global::Bellanex.Client.AndroidClient.Resource.Id.Send, ref __Send);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView SendHelp {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(global::Bellanex.Client.AndroidClient.Resource.Id.SendHelp, ref __SendHelp);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatCheckBox ShowHelp {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatCheckBox>(global::Bellanex.Client.AndroidClient.Resource.Id.ShowHelp, ref __ShowHelp);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatCheckBox AutoRecord {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatCheckBox>(global::Bellanex.Client.AndroidClient.Resource.Id.AutoRecord, ref __AutoRecord);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Widget.ProgressBar VolumeBar {
			get {
				return this.FindView<Android.Widget.ProgressBar>(global::Bellanex.Client.AndroidClient.Resource.Id.VolumeBar, ref __VolumeBar);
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
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView VolumeBarHelp {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(global::Bellanex.Client.AndroidClient.Resource.Id.VolumeBarHelp, ref __VolumeBarHelp);
			}
		}
	}
}
