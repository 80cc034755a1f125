namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.create_group: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class CreateGroup
    {
        public Android.Support.V7.Widget.RecyclerView CreateGroupOptionsList => FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.CreateGroupOptionsList);

        public Android.Support.V7.Widget.RecyclerView CreateGroupInvitationsList => FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.CreateGroupInvitationsList);

        public Android.Support.Design.Widget.TextInputLayout CreateGroupNameEditor => FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.CreateGroupNameEditor);

        public Android.Support.V7.Widget.AppCompatTextView CreateGroupNote => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.CreateGroupNote);
    }
}
