namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.Group_Info: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class GroupInfo
    {
        public Android.Widget.LinearLayout Member1 => FindViewById<Android.Widget.LinearLayout>(Resource.Id.Member1);

        public Android.Widget.LinearLayout Member2 => FindViewById<Android.Widget.LinearLayout>(Resource.Id.Member2);

        public Android.Widget.LinearLayout Member3 => FindViewById<Android.Widget.LinearLayout>(Resource.Id.Member3);

        public Android.Widget.LinearLayout Member4 => FindViewById<Android.Widget.LinearLayout>(Resource.Id.Member4);

        public Android.Widget.LinearLayout Member5 => FindViewById<Android.Widget.LinearLayout>(Resource.Id.Member5);

        public Android.Widget.LinearLayout MoreMembers => FindViewById<Android.Widget.LinearLayout>(Resource.Id.MoreMembers);

        public Android.Support.Design.Button.MaterialButton LeaveGroupButton => FindViewById<Android.Support.Design.Button.MaterialButton>(Resource.Id.LeaveGroupButton);

        public Android.Support.V7.Widget.RecyclerView GroupExtrasList => FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.GroupExtrasList);
    }
}
