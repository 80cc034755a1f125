namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.account_login: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class AccountLogin
    {
        public Android.Support.V7.Widget.AppCompatEditText LoginUsername => FindViewById<Android.Support.V7.Widget.AppCompatEditText>(Resource.Id.LoginUsername);

        public Android.Support.V7.Widget.AppCompatEditText LoginPassword => FindViewById<Android.Support.V7.Widget.AppCompatEditText>(Resource.Id.LoginPassword);

        public Android.Support.Design.Button.MaterialButton LoginButton => FindViewById<Android.Support.Design.Button.MaterialButton>(Resource.Id.LoginButton);

        public Android.Support.Design.Button.MaterialButton RegisterButton => FindViewById<Android.Support.Design.Button.MaterialButton>(Resource.Id.RegisterButton);

        public Android.Support.Design.Button.MaterialButton ResetButton => FindViewById<Android.Support.Design.Button.MaterialButton>(Resource.Id.ResetButton);

        public Android.Support.V4.Widget.ContentLoadingProgressBar LoginProgress => FindViewById<Android.Support.V4.Widget.ContentLoadingProgressBar>(Resource.Id.LoginProgress);

        public Android.InputMethodServices.KeyboardView SecureKeyboard => FindViewById<Android.InputMethodServices.KeyboardView>(Resource.Id.SecureKeyboard);
    }
}
