namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.group_class_preview: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class GroupPreview
    {
        public Android.Support.V7.Widget.AppCompatImageView GroupIcon => FindViewById<Android.Support.V7.Widget.AppCompatImageView>(Resource.Id.GroupIcon);

        public Android.Support.V7.Widget.AppCompatTextView GroupName => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.GroupName);

        public Android.Support.V7.Widget.AppCompatImageView SchoolIcon => FindViewById<Android.Support.V7.Widget.AppCompatImageView>(Resource.Id.SchoolIcon);

        public Android.Support.V7.Widget.AppCompatTextView SchoolName => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.SchoolName);

        public Android.Support.V7.Widget.AppCompatTextView SchoolSectionHeader => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.SchoolSectionHeader);

        public Android.Support.Design.Button.MaterialButton JoinGroup => FindViewById<Android.Support.Design.Button.MaterialButton>(Resource.Id.JoinGroup);
    }
}
