namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.preview_picture: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class PreviewPhoto
    {
        public Android.Support.Constraints.ConstraintLayout PreviewRoot => FindViewById<Android.Support.Constraints.ConstraintLayout>(Resource.Id.PreviewRoot);

        public Android.Support.V7.Widget.AppCompatImageView ImageView => FindViewById<Android.Support.V7.Widget.AppCompatImageView>(Resource.Id.main_picture);

        public Android.Support.V7.Widget.AppCompatCheckBox ToggleOriginal => FindViewById<Android.Support.V7.Widget.AppCompatCheckBox>(Resource.Id.ToggleOriginal);
    }
}
