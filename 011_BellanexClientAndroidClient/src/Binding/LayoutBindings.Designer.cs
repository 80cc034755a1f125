#pragma warning disable 1591

namespace Binding
{
	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class transcoding : Xamarin.Android.Design.LayoutBinding
	{
		Android.Support.V7.Widget.AppCompatImageView __IconContainer;
		Android.Support.V7.Widget.AppCompatImageView __Icon;
		global::Android.Widget.ProgressBar __ProgressBar;
		Android.Support.V7.Widget.AppCompatTextView __ProgressText;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public transcoding (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public transcoding (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public Android.Support.V7.Widget.AppCompatImageView IconContainer {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296371, ref __IconContainer);
			}
		}

		public Android.Support.V7.Widget.AppCompatImageView Icon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296370, ref __Icon);
			}
		}

		public global::Android.Widget.ProgressBar ProgressBar {
			get {
				return this.FindView<global::Android.Widget.ProgressBar>(2131296433, ref __ProgressBar);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView ProgressText {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296434, ref __ProgressText);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class item_head : Xamarin.Android.Design.LayoutBinding
	{
		Android.Support.V7.Widget.AppCompatImageView __ProfileIcon;
		Android.Support.V7.Widget.AppCompatTextView __ProfileName;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public item_head (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public item_head (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public Android.Support.V7.Widget.AppCompatImageView ProfileIcon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296425, ref __ProfileIcon);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView ProfileName {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296428, ref __ProfileName);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class account_edit : Xamarin.Android.Design.LayoutBinding
	{
		Android.Support.V7.Widget.AppCompatTextView __PasswordHint;
		Android.Support.Design.Widget.TextInputLayout __OriginalPassword;
		Android.Support.Design.Widget.TextInputLayout __NewPassword;
		Android.Support.Design.Widget.TextInputLayout __NewPasswordRepeat;
		Android.Support.Design.Button.MaterialButton __SaveButton;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public account_edit (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public account_edit (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public Android.Support.V7.Widget.AppCompatTextView PasswordHint {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296410, ref __PasswordHint);
			}
		}

		public Android.Support.Design.Widget.TextInputLayout OriginalPassword {
			get {
				return this.FindView<Android.Support.Design.Widget.TextInputLayout>(2131296409, ref __OriginalPassword);
			}
		}

		public Android.Support.Design.Widget.TextInputLayout NewPassword {
			get {
				return this.FindView<Android.Support.Design.Widget.TextInputLayout>(2131296404, ref __NewPassword);
			}
		}

		public Android.Support.Design.Widget.TextInputLayout NewPasswordRepeat {
			get {
				return this.FindView<Android.Support.Design.Widget.TextInputLayout>(2131296405, ref __NewPasswordRepeat);
			}
		}

		public Android.Support.Design.Button.MaterialButton SaveButton {
			get {
				return this.FindView<Android.Support.Design.Button.MaterialButton>(2131296481, ref __SaveButton);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class push_notification : Xamarin.Android.Design.LayoutBinding
	{
		global::Android.Widget.RelativeLayout __push_root_view;
		global::Android.Widget.ImageView __push_notification_bg;
		global::Android.Widget.RelativeLayout __push_notification_style_default;
		global::Android.Widget.LinearLayout __push_notification_layout_lefttop;
		global::Android.Widget.ImageView __push_notification_small_icon;
		global::Android.Widget.TextView __push_notification_title;
		global::Android.Widget.TextView __push_notification_dot;
		global::Android.Widget.TextView __push_notification_date;
		global::Android.Widget.ImageView __push_notification_big_icon;
		global::Android.Widget.TextView __push_notification_sub_title;
		global::Android.Widget.TextView __push_notification_content;
		global::Android.Widget.TextView __push_notification_content_one_line;
		global::Android.Widget.RelativeLayout __push_notification_style_1;
		global::Android.Widget.ImageView __push_notification_style_1_big_icon;
		global::Android.Widget.TextView __push_notification_style_1_date;
		global::Android.Widget.TextView __push_notification_style_1_title;
		global::Android.Widget.TextView __push_notification_style_1_content;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public push_notification (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public push_notification (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public global::Android.Widget.RelativeLayout push_root_view {
			get {
				return this.FindView<global::Android.Widget.RelativeLayout>(2131296859, ref __push_root_view);
			}
		}

		public global::Android.Widget.ImageView push_notification_bg {
			get {
				return this.FindView<global::Android.Widget.ImageView>(2131296843, ref __push_notification_bg);
			}
		}

		public global::Android.Widget.RelativeLayout push_notification_style_default {
			get {
				return this.FindView<global::Android.Widget.RelativeLayout>(2131296856, ref __push_notification_style_default);
			}
		}

		public global::Android.Widget.LinearLayout push_notification_layout_lefttop {
			get {
				return this.FindView<global::Android.Widget.LinearLayout>(2131296849, ref __push_notification_layout_lefttop);
			}
		}

		public global::Android.Widget.ImageView push_notification_small_icon {
			get {
				return this.FindView<global::Android.Widget.ImageView>(2131296850, ref __push_notification_small_icon);
			}
		}

		public global::Android.Widget.TextView push_notification_title {
			get {
				return this.FindView<global::Android.Widget.TextView>(2131296858, ref __push_notification_title);
			}
		}

		public global::Android.Widget.TextView push_notification_dot {
			get {
				return this.FindView<global::Android.Widget.TextView>(2131296848, ref __push_notification_dot);
			}
		}

		public global::Android.Widget.TextView push_notification_date {
			get {
				return this.FindView<global::Android.Widget.TextView>(2131296847, ref __push_notification_date);
			}
		}

		public global::Android.Widget.ImageView push_notification_big_icon {
			get {
				return this.FindView<global::Android.Widget.ImageView>(2131296844, ref __push_notification_big_icon);
			}
		}

		public global::Android.Widget.TextView push_notification_sub_title {
			get {
				return this.FindView<global::Android.Widget.TextView>(2131296857, ref __push_notification_sub_title);
			}
		}

		public global::Android.Widget.TextView push_notification_content {
			get {
				return this.FindView<global::Android.Widget.TextView>(2131296845, ref __push_notification_content);
			}
		}

		public global::Android.Widget.TextView push_notification_content_one_line {
			get {
				return this.FindView<global::Android.Widget.TextView>(2131296846, ref __push_notification_content_one_line);
			}
		}

		public global::Android.Widget.RelativeLayout push_notification_style_1 {
			get {
				return this.FindView<global::Android.Widget.RelativeLayout>(2131296851, ref __push_notification_style_1);
			}
		}

		public global::Android.Widget.ImageView push_notification_style_1_big_icon {
			get {
				return this.FindView<global::Android.Widget.ImageView>(2131296852, ref __push_notification_style_1_big_icon);
			}
		}

		public global::Android.Widget.TextView push_notification_style_1_date {
			get {
				return this.FindView<global::Android.Widget.TextView>(2131296854, ref __push_notification_style_1_date);
			}
		}

		public global::Android.Widget.TextView push_notification_style_1_title {
			get {
				return this.FindView<global::Android.Widget.TextView>(2131296855, ref __push_notification_style_1_title);
			}
		}

		public global::Android.Widget.TextView push_notification_style_1_content {
			get {
				return this.FindView<global::Android.Widget.TextView>(2131296853, ref __push_notification_style_1_content);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class jpush_popwin_layout : Xamarin.Android.Design.LayoutBinding
	{
		global::Android.Widget.LinearLayout __popLayoutId;
		global::Android.Webkit.WebView __wvPopwin;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public jpush_popwin_layout (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public jpush_popwin_layout (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public global::Android.Widget.LinearLayout popLayoutId {
			get {
				return this.FindView<global::Android.Widget.LinearLayout>(2131296837, ref __popLayoutId);
			}
		}

		public global::Android.Webkit.WebView wvPopwin {
			get {
				return this.FindView<global::Android.Webkit.WebView>(2131297009, ref __wvPopwin);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class jpush_webview_layout : Xamarin.Android.Design.LayoutBinding
	{
		global::Android.Widget.LinearLayout __actionbarLayoutId;
		global::Android.Widget.RelativeLayout __rlRichpushTitleBar;
		global::Android.Widget.ImageButton __imgRichpushBtnBack;
		global::Android.Widget.ImageView __imgView;
		global::Android.Widget.TextView __tvRichpushTitle;
		global::Android.Widget.ProgressBar __pushPrograssBar;
		global::Android.Webkit.WebView __fullWebView;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public jpush_webview_layout (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public jpush_webview_layout (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public global::Android.Widget.LinearLayout actionbarLayoutId {
			get {
				return this.FindView<global::Android.Widget.LinearLayout>(2131296574, ref __actionbarLayoutId);
			}
		}

		public global::Android.Widget.RelativeLayout rlRichpushTitleBar {
			get {
				return this.FindView<global::Android.Widget.RelativeLayout>(2131296874, ref __rlRichpushTitleBar);
			}
		}

		public global::Android.Widget.ImageButton imgRichpushBtnBack {
			get {
				return this.FindView<global::Android.Widget.ImageButton>(2131296751, ref __imgRichpushBtnBack);
			}
		}

		public global::Android.Widget.ImageView imgView {
			get {
				return this.FindView<global::Android.Widget.ImageView>(2131296752, ref __imgView);
			}
		}

		public global::Android.Widget.TextView tvRichpushTitle {
			get {
				return this.FindView<global::Android.Widget.TextView>(2131296979, ref __tvRichpushTitle);
			}
		}

		public global::Android.Widget.ProgressBar pushPrograssBar {
			get {
				return this.FindView<global::Android.Widget.ProgressBar>(2131296842, ref __pushPrograssBar);
			}
		}

		public global::Android.Webkit.WebView fullWebView {
			get {
				return this.FindView<global::Android.Webkit.WebView>(2131296719, ref __fullWebView);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class messages : Xamarin.Android.Design.LayoutBinding
	{
		Android.Support.V4.Widget.SwipeRefreshLayout __ReloadableRefresher;
		Android.Support.V7.Widget.RecyclerView __ReloadableTable;
		global::Android.Widget.RelativeLayout __empty_list;
		Android.Support.V7.Widget.AppCompatTextView __EmptyText;
		Android.Support.Design.Widget.FloatingActionButton __ScrollDownButton;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public messages (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public messages (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public Android.Support.V4.Widget.SwipeRefreshLayout ReloadableRefresher {
			get {
				return this.FindView<Android.Support.V4.Widget.SwipeRefreshLayout>(2131296460, ref __ReloadableRefresher);
			}
		}

		public Android.Support.V7.Widget.RecyclerView ReloadableTable {
			get {
				return this.FindView<Android.Support.V7.Widget.RecyclerView>(2131296461, ref __ReloadableTable);
			}
		}

		public global::Android.Widget.RelativeLayout empty_list {
			get {
				return this.FindView<global::Android.Widget.RelativeLayout>(2131296664, ref __empty_list);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView EmptyText {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296346, ref __EmptyText);
			}
		}

		public Android.Support.Design.Widget.FloatingActionButton ScrollDownButton {
			get {
				return this.FindView<Android.Support.Design.Widget.FloatingActionButton>(2131296501, ref __ScrollDownButton);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class edit_school_profile : Xamarin.Android.Design.LayoutBinding
	{
		Android.Support.V7.Widget.AppCompatImageView __SchoolProfileIcon;
		Android.Support.V7.Widget.AppCompatTextView __SchoolProfileName;
		Android.Support.V7.Widget.RecyclerView __SchoolProfileOptions;
		Android.Support.V7.Widget.AppCompatTextView __SchoolProfileTips;
		Android.Support.Constraints.ConstraintLayout __SchoolProfileStoreVisibility;
		Android.Support.V7.Widget.AppCompatImageView __StoreVisibilityIcon;
		Android.Support.V7.Widget.AppCompatTextView __StoreVisibilityTitle;
		Android.Support.V7.Widget.AppCompatSpinner __StoreVisibilitySpinner;
		Android.Support.Constraints.ConstraintLayout __SchoolProfileFriendlies;
		Android.Support.V7.Widget.AppCompatImageView __FriendliesIcon;
		Android.Support.V7.Widget.AppCompatTextView __FriendliesTitle;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public edit_school_profile (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public edit_school_profile (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public Android.Support.V7.Widget.AppCompatImageView SchoolProfileIcon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296494, ref __SchoolProfileIcon);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView SchoolProfileName {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296495, ref __SchoolProfileName);
			}
		}

		public Android.Support.V7.Widget.RecyclerView SchoolProfileOptions {
			get {
				return this.FindView<Android.Support.V7.Widget.RecyclerView>(2131296496, ref __SchoolProfileOptions);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView SchoolProfileTips {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296498, ref __SchoolProfileTips);
			}
		}

		public Android.Support.Constraints.ConstraintLayout SchoolProfileStoreVisibility {
			get {
				return this.FindView<Android.Support.Constraints.ConstraintLayout>(2131296497, ref __SchoolProfileStoreVisibility);
			}
		}

		public Android.Support.V7.Widget.AppCompatImageView StoreVisibilityIcon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296525, ref __StoreVisibilityIcon);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView StoreVisibilityTitle {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296527, ref __StoreVisibilityTitle);
			}
		}

		public Android.Support.V7.Widget.AppCompatSpinner StoreVisibilitySpinner {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatSpinner>(2131296526, ref __StoreVisibilitySpinner);
			}
		}

		public Android.Support.Constraints.ConstraintLayout SchoolProfileFriendlies {
			get {
				return this.FindView<Android.Support.Constraints.ConstraintLayout>(2131296493, ref __SchoolProfileFriendlies);
			}
		}

		public Android.Support.V7.Widget.AppCompatImageView FriendliesIcon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296353, ref __FriendliesIcon);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView FriendliesTitle {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296354, ref __FriendliesTitle);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class website_sent : Xamarin.Android.Design.LayoutBinding
	{
		Android.Support.Constraints.ConstraintLayout __message;
		Android.Support.Constraints.ConstraintLayout __message_content;
		Android.Support.V7.Widget.AppCompatImageView __PreviewIcon;
		Android.Support.V7.Widget.AppCompatTextView __PreviewName;
		Android.Support.V7.Widget.AppCompatTextView __PreviewNotes;
		Android.Support.V7.Widget.AppCompatImageView __message_profile;
		Android.Support.V7.Widget.AppCompatImageView __message_resend;
		Android.Support.V7.Widget.AppCompatTextView __message_nickname;
		ZhangHai.MaterialProgressBar.MaterialProgressBar __message_status;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public website_sent (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public website_sent (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public Android.Support.Constraints.ConstraintLayout message {
			get {
				return this.FindView<Android.Support.Constraints.ConstraintLayout>(2131296791, ref __message);
			}
		}

		public Android.Support.Constraints.ConstraintLayout message_content {
			get {
				return this.FindView<Android.Support.Constraints.ConstraintLayout>(2131296797, ref __message_content);
			}
		}

		public Android.Support.V7.Widget.AppCompatImageView PreviewIcon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296416, ref __PreviewIcon);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView PreviewName {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296417, ref __PreviewName);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView PreviewNotes {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296418, ref __PreviewNotes);
			}
		}

		public Android.Support.V7.Widget.AppCompatImageView message_profile {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296800, ref __message_profile);
			}
		}

		public Android.Support.V7.Widget.AppCompatImageView message_resend {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296801, ref __message_resend);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView message_nickname {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296799, ref __message_nickname);
			}
		}

		public ZhangHai.MaterialProgressBar.MaterialProgressBar message_status {
			get {
				return this.FindView<ZhangHai.MaterialProgressBar.MaterialProgressBar>(2131296802, ref __message_status);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class website_received : Xamarin.Android.Design.LayoutBinding
	{
		Android.Support.Constraints.ConstraintLayout __message;
		Android.Support.Constraints.ConstraintLayout __message_content;
		Android.Support.V7.Widget.AppCompatImageView __PreviewIcon;
		Android.Support.V7.Widget.AppCompatTextView __PreviewName;
		Android.Support.V7.Widget.AppCompatTextView __PreviewNotes;
		Android.Support.V7.Widget.AppCompatImageView __message_profile;
		Android.Support.V7.Widget.AppCompatTextView __message_nickname;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public website_received (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public website_received (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public Android.Support.Constraints.ConstraintLayout message {
			get {
				return this.FindView<Android.Support.Constraints.ConstraintLayout>(2131296791, ref __message);
			}
		}

		public Android.Support.Constraints.ConstraintLayout message_content {
			get {
				return this.FindView<Android.Support.Constraints.ConstraintLayout>(2131296797, ref __message_content);
			}
		}

		public Android.Support.V7.Widget.AppCompatImageView PreviewIcon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296416, ref __PreviewIcon);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView PreviewName {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296417, ref __PreviewName);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView PreviewNotes {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296418, ref __PreviewNotes);
			}
		}

		public Android.Support.V7.Widget.AppCompatImageView message_profile {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296800, ref __message_profile);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView message_nickname {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296799, ref __message_nickname);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class share_link : Xamarin.Android.Design.LayoutBinding
	{
		Android.Support.Constraints.ConstraintLayout __Background;
		Android.Support.V7.Widget.AppCompatImageView __PreviewIcon;
		Android.Support.V7.Widget.AppCompatTextView __PreviewTitle;
		Android.Support.V7.Widget.AppCompatTextView __PreviewSummary;
		global::Android.Views.View __Separator;
		Android.Support.V4.View.ViewPager __RecipientsPager;
		Android.Support.Design.Widget.BottomNavigationView __RecipientsNavigation;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public share_link (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public share_link (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public Android.Support.Constraints.ConstraintLayout Background {
			get {
				return this.FindView<Android.Support.Constraints.ConstraintLayout>(2131296281, ref __Background);
			}
		}

		public Android.Support.V7.Widget.AppCompatImageView PreviewIcon {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296416, ref __PreviewIcon);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView PreviewTitle {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296421, ref __PreviewTitle);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView PreviewSummary {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296420, ref __PreviewSummary);
			}
		}

		public global::Android.Views.View Separator {
			get {
				return this.FindView<global::Android.Views.View>(2131296514, ref __Separator);
			}
		}

		public Android.Support.V4.View.ViewPager RecipientsPager {
			get {
				return this.FindView<Android.Support.V4.View.ViewPager>(2131296441, ref __RecipientsPager);
			}
		}

		public Android.Support.Design.Widget.BottomNavigationView RecipientsNavigation {
			get {
				return this.FindView<Android.Support.Design.Widget.BottomNavigationView>(2131296440, ref __RecipientsNavigation);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class user_list_item : Xamarin.Android.Design.LayoutBinding
	{
		Android.Support.V7.Widget.AppCompatImageView __ProfilePicture;
		Android.Support.V7.Widget.AppCompatTextView __ProfileDisplayName;
		Android.Support.V7.Widget.AppCompatTextView __ProfileNotes;
		Android.Support.V7.Widget.AppCompatImageView __ProfileMarker;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public user_list_item (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public user_list_item (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public Android.Support.V7.Widget.AppCompatImageView ProfilePicture {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296431, ref __ProfilePicture);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView ProfileDisplayName {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296424, ref __ProfileDisplayName);
			}
		}

		public Android.Support.V7.Widget.AppCompatTextView ProfileNotes {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatTextView>(2131296430, ref __ProfileNotes);
			}
		}

		public Android.Support.V7.Widget.AppCompatImageView ProfileMarker {
			get {
				return this.FindView<Android.Support.V7.Widget.AppCompatImageView>(2131296426, ref __ProfileMarker);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class media_viewer : Xamarin.Android.Design.LayoutBinding
	{
		Android.Support.V4.View.ViewPager __MediaViewPager;
		global::Android.Widget.TextView __MediaViewerIndicator;
		Android.Support.Design.Widget.FloatingActionButton __MediaCloseButton;
		Android.Support.Design.Widget.FloatingActionButton __MediaSaveButton;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public media_viewer (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public media_viewer (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public Android.Support.V4.View.ViewPager MediaViewPager {
			get {
				return this.FindView<Android.Support.V4.View.ViewPager>(2131296389, ref __MediaViewPager);
			}
		}

		public global::Android.Widget.TextView MediaViewerIndicator {
			get {
				return this.FindView<global::Android.Widget.TextView>(2131296390, ref __MediaViewerIndicator);
			}
		}

		public Android.Support.Design.Widget.FloatingActionButton MediaCloseButton {
			get {
				return this.FindView<Android.Support.Design.Widget.FloatingActionButton>(2131296387, ref __MediaCloseButton);
			}
		}

		public Android.Support.Design.Widget.FloatingActionButton MediaSaveButton {
			get {
				return this.FindView<Android.Support.Design.Widget.FloatingActionButton>(2131296388, ref __MediaSaveButton);
			}
		}
	}

	/// <summary>AUTO-GENERATED Xamarin.Android.Design INTERFACE, DO NOT MODIFY</summary>
	internal sealed class media_viewer_image : Xamarin.Android.Design.LayoutBinding
	{
		global::SSIV.SubsamplingScaleImageView __ImageView;
		ZhangHai.MaterialProgressBar.MaterialProgressBar __ImageDownloadProgress;
		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public media_viewer_image (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		[global::Android.Runtime.PreserveAttribute(Conditional=true)]
		public media_viewer_image (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null) : base (client, itemNotFoundHandler)
		{
		}

		public global::SSIV.SubsamplingScaleImageView ImageView {
			get {
				return this.FindView<global::SSIV.SubsamplingScaleImageView>(2131296374, ref __ImageView);
			}
		}

		public ZhangHai.MaterialProgressBar.MaterialProgressBar ImageDownloadProgress {
			get {
				return this.FindView<ZhangHai.MaterialProgressBar.MaterialProgressBar>(2131296372, ref __ImageDownloadProgress);
			}
		}
	}
}
#pragma warning restore 1591
