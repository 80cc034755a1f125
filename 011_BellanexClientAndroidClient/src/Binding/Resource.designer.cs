#pragma warning disable 1591

namespace Binding {
	
	
	internal sealed class item_home : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.AppCompatImageView __home_icon;
		
		private Android.Support.V7.Widget.AppCompatTextView __home_badge;
		
		private Android.Support.V7.Widget.AppCompatTextView __home_title;
		
		private Android.Support.V7.Widget.AppCompatTextView __home_time;
		
		private VannikTech.Emojis.EmojiTextView __home_preview;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public item_home(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public item_home(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView home_icon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296733, ref __home_icon);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView home_badge {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296732, ref __home_badge);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView home_title {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296736, ref __home_title);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView home_time {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296735, ref __home_time);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public VannikTech.Emojis.EmojiTextView home_preview {
			get {
				return this.FindView<VannikTech.Emojis.EmojiTextView>(2131296734, ref __home_preview);
			}
		}
	}
	
	internal sealed class account_login : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.AppCompatImageView __Banner;
		
		private Android.Support.V7.Widget.AppCompatEditText __LoginUsername;
		
		private Android.Support.V7.Widget.AppCompatEditText __LoginPassword;
		
		private Android.Support.Design.Button.MaterialButton __LoginButton;
		
		private Android.Support.V4.Widget.ContentLoadingProgressBar __LoginProgress;
		
		private Android.Support.Design.Button.MaterialButton __RegisterButton;
		
		private Android.Support.Design.Button.MaterialButton __ResetButton;
		
		private Android.Support.V7.Widget.AppCompatTextView __Copyright;
		
		private Android.InputMethodServices.KeyboardView __SecureKeyboard;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public account_login(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public account_login(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView Banner {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296282, ref __Banner);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatEditText LoginUsername {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatEditText>(2131296385, ref __LoginUsername);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatEditText LoginPassword {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatEditText>(2131296383, ref __LoginPassword);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton LoginButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(2131296382, ref __LoginButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V4.Widget.ContentLoadingProgressBar LoginProgress {
			get {
				return this.FindView<Android.Support.V4.Widget.ContentLoadingProgressBar>(2131296384, ref __LoginProgress);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton RegisterButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(2131296451, ref __RegisterButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton ResetButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(2131296471, ref __ResetButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView Copyright {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296317, ref __Copyright);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.InputMethodServices.KeyboardView SecureKeyboard {
			get {
				return this.FindView<Android.InputMethodServices.KeyboardView>(2131296509, ref __SecureKeyboard);
			}
		}
	}
	
	internal sealed class message_received : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.AppCompatTextView __message_nickname;
		
		private Android.Support.V7.Widget.AppCompatImageView __message_profile;
		
		private VannikTech.Emojis.EmojiTextView __message_content;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public message_received(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public message_received(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView message_nickname {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296799, ref __message_nickname);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView message_profile {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296800, ref __message_profile);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public VannikTech.Emojis.EmojiTextView message_content {
			get {
				return this.FindView<VannikTech.Emojis.EmojiTextView>(2131296797, ref __message_content);
			}
		}
	}
	
	internal sealed class message_sent : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.AppCompatTextView __message_nickname;
		
		private Android.Support.V7.Widget.AppCompatImageView __message_profile;
		
		private VannikTech.Emojis.EmojiTextView __message_content;
		
		private Android.Widget.ProgressBar __message_status;
		
		private Android.Support.V7.Widget.AppCompatImageView __message_resend;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public message_sent(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public message_sent(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView message_nickname {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296799, ref __message_nickname);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView message_profile {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296800, ref __message_profile);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public VannikTech.Emojis.EmojiTextView message_content {
			get {
				return this.FindView<VannikTech.Emojis.EmojiTextView>(2131296797, ref __message_content);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Widget.ProgressBar message_status {
			get {
				return this.FindView<Android.Widget.ProgressBar>(2131296802, ref __message_status);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView message_resend {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296801, ref __message_resend);
			}
		}
	}
	
	internal sealed class message_system : Xamarin.Android.Design.LayoutBinding {
		
		private VannikTech.Emojis.EmojiTextView __message_content;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public message_system(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public message_system(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public VannikTech.Emojis.EmojiTextView message_content {
			get {
				return this.FindView<VannikTech.Emojis.EmojiTextView>(2131296797, ref __message_content);
			}
		}
	}
	
	internal sealed class me : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.CardView __ContactCard;
		
		private Android.Support.V7.Widget.AppCompatImageView __ProfilePicture;
		
		private Android.Support.V7.Widget.AppCompatImageView __ProfileBarcode;
		
		private Android.Support.V7.Widget.AppCompatTextView __ProfileMobile;
		
		private Android.Support.V7.Widget.AppCompatTextView __ProfileNickname;
		
		private Android.Widget.RelativeLayout __StoreOption;
		
		private Android.Support.V7.Widget.AppCompatSpinner __EnableStore;
		
		private Android.Support.V7.Widget.RecyclerView __OptionsList;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public me(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public me(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.CardView ContactCard {
			get {
				return this.FindView<Android.Support.V7.Widget.CardView>(2131296312, ref __ContactCard);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView ProfilePicture {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296431, ref __ProfilePicture);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView ProfileBarcode {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296422, ref __ProfileBarcode);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView ProfileMobile {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296427, ref __ProfileMobile);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView ProfileNickname {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296429, ref __ProfileNickname);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Widget.RelativeLayout StoreOption {
			get {
				return this.FindView<Android.Widget.RelativeLayout>(2131296524, ref __StoreOption);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatSpinner EnableStore {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatSpinner>(2131296347, ref __EnableStore);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.RecyclerView OptionsList {
			get {
				return this.FindView<Android.Support.V7.Widget.RecyclerView>(2131296408, ref __OptionsList);
			}
		}
	}
	
	internal sealed class picture_received : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.Constraints.ConstraintLayout __message;
		
		private Android.Support.V7.Widget.AppCompatTextView __message_nickname;
		
		private Android.Support.V7.Widget.AppCompatImageView __message_profile;
		
		private Android.Support.V7.Widget.AppCompatImageView __message_content;
		
		private Android.Support.V7.Widget.AppCompatImageView __video_play;
		
		private Android.Support.Constraints.Guideline __message_guideline;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public picture_received(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public picture_received(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Constraints.ConstraintLayout message {
			get {
				return this.FindView<Android.Support.Constraints.ConstraintLayout>(2131296791, ref __message);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView message_nickname {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296799, ref __message_nickname);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView message_profile {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296800, ref __message_profile);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView message_content {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296797, ref __message_content);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView video_play {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296992, ref __video_play);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Constraints.Guideline message_guideline {
			get {
				return this.FindView<Android.Support.Constraints.Guideline>(2131296798, ref __message_guideline);
			}
		}
	}
	
	internal sealed class picture_sent : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.Constraints.ConstraintLayout __message;
		
		private Android.Support.V7.Widget.AppCompatTextView __message_nickname;
		
		private Android.Support.V7.Widget.AppCompatImageView __message_profile;
		
		private Android.Support.V7.Widget.AppCompatImageView __message_content;
		
		private Android.Support.V7.Widget.AppCompatImageView __video_play;
		
		private ZhangHai.MaterialProgressBar.MaterialProgressBar __message_status;
		
		private Android.Support.V7.Widget.AppCompatImageView __message_resend;
		
		private Android.Support.Constraints.Guideline __message_guideline;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public picture_sent(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public picture_sent(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Constraints.ConstraintLayout message {
			get {
				return this.FindView<Android.Support.Constraints.ConstraintLayout>(2131296791, ref __message);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView message_nickname {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296799, ref __message_nickname);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView message_profile {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296800, ref __message_profile);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView message_content {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296797, ref __message_content);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView video_play {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296992, ref __video_play);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public ZhangHai.MaterialProgressBar.MaterialProgressBar message_status {
			get {
				return this.FindView<ZhangHai.MaterialProgressBar.MaterialProgressBar>(2131296802, ref __message_status);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView message_resend {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296801, ref __message_resend);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Constraints.Guideline message_guideline {
			get {
				return this.FindView<Android.Support.Constraints.Guideline>(2131296798, ref __message_guideline);
			}
		}
	}
	
	internal sealed class account_register : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.AppCompatImageView __Banner;
		
		private Android.Support.V7.Widget.AppCompatEditText __RegisterUsername;
		
		private Android.Support.V7.Widget.AppCompatEditText __RegisterCaptcha;
		
		private Android.Support.V7.Widget.AppCompatImageView __RegisterCaptchaImage;
		
		private Android.Support.V7.Widget.AppCompatEditText __RegisterTFA;
		
		private Android.Support.Design.Button.MaterialButton __RegisterSMSButton;
		
		private Android.Support.V7.Widget.AppCompatEditText __RegisterPassword;
		
		private Android.Support.V7.Widget.AppCompatEditText __RegisterNickname;
		
		private Android.Support.Design.Button.MaterialButton __RegisterButton;
		
		private Android.Support.V4.Widget.ContentLoadingProgressBar __RegisterProgress;
		
		private Android.Support.Design.Button.MaterialButton __LoginButton;
		
		private Android.Support.Design.Button.MaterialButton __ResetButton;
		
		private Android.Support.V7.Widget.AppCompatTextView __Copyright;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public account_register(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public account_register(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView Banner {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296282, ref __Banner);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatEditText RegisterUsername {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatEditText>(2131296459, ref __RegisterUsername);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatEditText RegisterCaptcha {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatEditText>(2131296452, ref __RegisterCaptcha);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView RegisterCaptchaImage {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296453, ref __RegisterCaptchaImage);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatEditText RegisterTFA {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatEditText>(2131296458, ref __RegisterTFA);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton RegisterSMSButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(2131296457, ref __RegisterSMSButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatEditText RegisterPassword {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatEditText>(2131296455, ref __RegisterPassword);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatEditText RegisterNickname {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatEditText>(2131296454, ref __RegisterNickname);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton RegisterButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(2131296451, ref __RegisterButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V4.Widget.ContentLoadingProgressBar RegisterProgress {
			get {
				return this.FindView<Android.Support.V4.Widget.ContentLoadingProgressBar>(2131296456, ref __RegisterProgress);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton LoginButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(2131296382, ref __LoginButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Button.MaterialButton ResetButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(2131296471, ref __ResetButton);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView Copyright {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296317, ref __Copyright);
			}
		}
	}
	
	internal sealed class generic_reloadable_table : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V4.Widget.SwipeRefreshLayout __ReloadableRefresher;
		
		private Android.Support.V7.Widget.RecyclerView __ReloadableTable;
		
		private Android.Widget.RelativeLayout __empty_list;
		
		private Android.Support.V7.Widget.AppCompatTextView __EmptyText;
		
		private DavideSteduto.FlexibleAdapter.FastScroller.FastScroller __fast_scroller;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public generic_reloadable_table(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public generic_reloadable_table(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V4.Widget.SwipeRefreshLayout ReloadableRefresher {
			get {
				return this.FindView<Android.Support.V4.Widget.SwipeRefreshLayout>(2131296460, ref __ReloadableRefresher);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.RecyclerView ReloadableTable {
			get {
				return this.FindView<Android.Support.V7.Widget.RecyclerView>(2131296461, ref __ReloadableTable);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Widget.RelativeLayout empty_list {
			get {
				return this.FindView<Android.Widget.RelativeLayout>(2131296664, ref __empty_list);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView EmptyText {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296346, ref __EmptyText);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public DavideSteduto.FlexibleAdapter.FastScroller.FastScroller fast_scroller {
			get {
				return this.FindView<DavideSteduto.FlexibleAdapter.FastScroller.FastScroller>(2131296699, ref __fast_scroller);
			}
		}
	}
	
	internal sealed class reply_bar : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.AppCompatTextView __ReplyPostAnnouncement;
		
		private Android.Support.V7.Widget.AppCompatImageView __ReplyVoice;
		
		private Android.Support.V7.Widget.AppCompatImageView __ReplyAttachment;
		
		private Android.Support.V7.Widget.AppCompatImageView __ReplyEmoji;
		
		private Android.Support.V7.Widget.AppCompatImageView __ReplySend;
		
		private VannikTech.Emojis.EmojiEditText __ReplyEditor;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public reply_bar(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public reply_bar(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView ReplyPostAnnouncement {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296466, ref __ReplyPostAnnouncement);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView ReplyVoice {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296468, ref __ReplyVoice);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView ReplyAttachment {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296462, ref __ReplyAttachment);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView ReplyEmoji {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296465, ref __ReplyEmoji);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView ReplySend {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296467, ref __ReplySend);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public VannikTech.Emojis.EmojiEditText ReplyEditor {
			get {
				return this.FindView<VannikTech.Emojis.EmojiEditText>(2131296464, ref __ReplyEditor);
			}
		}
	}
	
	internal sealed class search_directory : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.Design.Widget.TextInputLayout __SearchKeyword;
		
		private Android.Support.V7.Widget.AppCompatTextView __SearchResultHeader;
		
		private Android.Support.V7.Widget.RecyclerView __SearchResults;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public search_directory(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public search_directory(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.Design.Widget.TextInputLayout SearchKeyword {
			get {
				return this.FindView<Android.Support.Design.Widget.TextInputLayout>(2131296505, ref __SearchKeyword);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView SearchResultHeader {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296507, ref __SearchResultHeader);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.RecyclerView SearchResults {
			get {
				return this.FindView<Android.Support.V7.Widget.RecyclerView>(2131296508, ref __SearchResults);
			}
		}
	}
	
	internal sealed class user_profile : Xamarin.Android.Design.LayoutBinding {
		
		private Android.Support.V7.Widget.AppCompatImageView __ProfileIcon;
		
		private Android.Support.V7.Widget.AppCompatTextView __ProfileNickname;
		
		private Android.Support.V7.Widget.AppCompatTextView __ProfileUsername;
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public user_profile(Android.App.Activity client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		[Android.Runtime.PreserveAttribute(Conditional=true)]
		public user_profile(Android.Views.View client, Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : 
				base(client, itemNotFoundHandler) {
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatImageView ProfileIcon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296425, ref __ProfileIcon);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView ProfileNickname {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296429, ref __ProfileNickname);
			}
		}
		
		/// <summary>
		///  This field may be <c>null</c>, if the layout does not contain the associated item.
		/// </summary>
		public Android.Support.V7.Widget.AppCompatTextView ProfileUsername {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296432, ref __ProfileUsername);
			}
		}
	}
}
#pragma warning restore 1591
