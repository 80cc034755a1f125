namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.group_management: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class GroupManagement
    {
        public Android.Support.V7.Widget.AppCompatImageView GroupIconImage => FindViewById<Android.Support.V7.Widget.AppCompatImageView>(Resource.Id.GroupIconImage);

        public Android.Support.V7.Widget.AppCompatTextView GroupName => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.GroupName);

        public Android.Widget.LinearLayout ChangeGroupIcon => FindViewById<Android.Widget.LinearLayout>(Resource.Id.ChangeGroupIcon);

        public Android.Widget.LinearLayout ChangeGroupName => FindViewById<Android.Widget.LinearLayout>(Resource.Id.ChangeGroupName);

        public Android.Widget.LinearLayout GroupDNDOption => FindViewById<Android.Widget.LinearLayout>(Resource.Id.GroupDNDOption);

        public Android.Widget.LinearLayout GroupMuteOption => FindViewById<Android.Widget.LinearLayout>(Resource.Id.GroupMuteOption);

        public Android.Widget.LinearLayout GroupPolicyOption => FindViewById<Android.Widget.LinearLayout>(Resource.Id.GroupPolicyOption);

        public Android.Widget.LinearLayout GroupPartialMembers => FindViewById<Android.Widget.LinearLayout>(Resource.Id.GroupPartialMembers);

        public Android.Widget.LinearLayout GroupFriendingOption => FindViewById<Android.Widget.LinearLayout>(Resource.Id.GroupFriendingOption);

        public Android.Support.V7.Widget.AppCompatTextView GroupAdminNote => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.GroupAdminNote);
    }
}
