namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.about_this_app: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class About
    {
        public Android.Support.V7.Widget.AppCompatTextView AboutApp => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.AboutApp);

        public Android.Support.Design.Button.MaterialButton CheckForUpdate => FindViewById<Android.Support.Design.Button.MaterialButton>(Resource.Id.CheckForUpdate);
    }
}
