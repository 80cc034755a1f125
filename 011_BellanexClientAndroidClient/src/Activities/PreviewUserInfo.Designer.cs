namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.user_info_preview: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class PreviewUserInfo
    {
        public Android.Support.V7.Widget.AppCompatImageView ProfilePicture => FindViewById<Android.Support.V7.Widget.AppCompatImageView>(Resource.Id.ProfilePicture);

        public Android.Support.V7.Widget.AppCompatTextView ProfileNickname => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.ProfileNickname);

        public Android.Support.V7.Widget.AppCompatTextView ProfileMobile => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.ProfileMobile);

        public Android.Support.V7.Widget.AppCompatTextView FriendRequestMessage => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.FriendRequestMessage);

        public Android.Support.V7.Widget.RecyclerView OptionsList => FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.OptionsList);
    }
}
