namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.beam: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class Transponder
    {
        public Android.Support.V7.Widget.AppCompatTextView Tip => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.Tip);

        public Android.Support.V7.Widget.AppCompatImageView Barcode => FindViewById<Android.Support.V7.Widget.AppCompatImageView>(Resource.Id.Barcode);

        public Android.Widget.ProgressBar ProgressBar => FindViewById<Android.Widget.ProgressBar>(Resource.Id.ProgressBar);

        public Android.Support.Design.Button.MaterialButton CloseButton => FindViewById<Android.Support.Design.Button.MaterialButton>(Resource.Id.CloseButton);
    }
}
