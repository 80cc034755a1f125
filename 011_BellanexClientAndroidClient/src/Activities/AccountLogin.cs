/*
 * Login screen that validates the typed credentials, then connects and saves the login on a
 * background task. On success it replaces the task stack with the dashboard, and on failure it
 * shows a snackbar. Registration and recovery are started for a result, and the credentials they
 * return are filled in and submitted through the same login path. The password field uses a custom
 * on-screen keyboard until the user switches to the system keyboard, which clears the shared
 * useSecureEntry flag. A background ping shows a blocking notice when the network is unreachable.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Support.V7.App;
using Android.Text;
using Bellanex.Client.AndroidClient.Utilities;
using System.Threading.Tasks;
using NLog;
using Bellanex.ChatClient;
using Android.Support.Design.Widget;
using Android.InputMethodServices;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(
        Label = "@string/app_name",
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/RENVILIN.App.NoActionBar", //this theme prevents the app background being seen behind this activity
        LaunchMode = LaunchMode.SingleTop,
        Name = "com.bellanex.android.LoginActivity"
    )]
    public partial class AccountLogin : AppCompatActivity, KeyboardView.IOnKeyboardActionListener
    {
        /// <summary>
        /// These are the extra keys that OnActivityResult reads from the result intent of the
        /// registration and recovery screens.
        /// </summary>
        public const string ResultUsername = "LoginUsername";
        public const string ResultPassword = "LoginPassword";
        /// <summary>
        /// The request codes tell OnActivityResult which child activity returned.
        /// </summary>
        public const int RegistrationCallback = 1;
        public const int RecoveryCallback = 2;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.account_login);
            //a fix for showing content behind the window system bars
            Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            // This flag must be set for the status and navigation bar colors below to take effect.
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            Window.SetStatusBarColor(UIHelpers.ColorFromResource(this, Resource.Color.colorAccent));
            Window.SetNavigationBarColor(UIHelpers.ColorFromResource(this, Resource.Color.colorAccent));

            LoginButton.Click += LoginAccount;
            RegisterButton.Click += GoToRegistration;
            ResetButton.Click += GoToRecovery;

            //test for Internet connection separately
            Task.Run(async () =>
            {
                // A successful ping returns quietly, so the dialog appears only when the check
                // fails.
                if (await NetworkHelpers.Ping())
                {
                    return;
                }
                // The dialog is built on whichever activity is in the foreground when the ping
                // finishes. If there is none, the null-conditional skips it.
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity?.RunOnUiThread(() =>
                {
                    new Android.Support.V7.App.AlertDialog.Builder(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity)
                        .SetCancelable(false)
                        .SetIcon(Resource.Mipmap.ic_launcher)
                        .SetTitle(Resource.String.alert_error_connection_title)
                        .SetMessage(Resource.String.alert_error_connection_message)
                        .SetPositiveButton(Resource.String.button_positive_acknowledge, (e, i) => { /*do nothing*/ })
                        .Show();
                });
            });

            //disable system keyboard
            LoginPassword.ShowSoftInputOnFocus = false;
            // Focus changes decide whether the custom keyboard is shown. Key presses reach OnKey
            // because this activity is registered as the listener below.
            LoginPassword.FocusChange += OnPasswordFieldFocused;
            var keyboard = new Android.InputMethodServices.Keyboard(this, Resource.Xml.qwerty);
            SecureKeyboard.Keyboard = keyboard;
            SecureKeyboard.PreviewEnabled = false;
            SecureKeyboard.OnKeyboardActionListener = this;
        }

        private void OnPasswordFieldFocused(object sender, View.FocusChangeEventArgs e)
        {
            // Once useSecureEntry is false, the custom keyboard stays hidden even when the field
            // gains focus.
            if (e.HasFocus && useSecureEntry)
            {
                UIHelpers.HideKeyboard(this);
                SecureKeyboard.Visibility = ViewStates.Visible;
            }
            else
            {
                SecureKeyboard.Visibility = ViewStates.Invisible;
            }
        }

        private void GoToRegistration(object sender, EventArgs e)
        {
            // The current username and password are passed so the registration screen receives
            // what was already typed.
            StartActivityForResult(new Intent(this, typeof(AccountRegister))
                .PutExtra("Username", LoginUsername.Text)
                .PutExtra("Password", LoginPassword.Text), RegistrationCallback);
        }

        private void GoToRecovery(object sender, EventArgs e)
        {
            StartActivityForResult(new Intent(this, typeof(AccountRecovery))
                .PutExtra("Username", LoginUsername.Text), RecoveryCallback);
        }

        private void LoginAccount(object sender, EventArgs e)
        {
            // Controls are disabled before validation, and each failed check re-enables them
            // before returning.
            UIHelpers.HideKeyboard(this);
            ToggleControls(false);
            // The trimmed username is written back to the field, so the user sees exactly what
            // gets submitted.
            var username = LoginUsername.Text = LoginUsername.Text.Trim();
            var password = LoginPassword.Text;
            if (string.IsNullOrWhiteSpace(username))
            {
                LoginUsername.Error = GetString(Resource.String.alert_error_empty);
                ToggleControls(true);
                return;
            }
            if (username.Length > 64)
            {
                LoginUsername.Error = GetString(Resource.String.alert_error_long);
                ToggleControls(true);
                return;
            }
            // The password check only rejects empty input, so a password made of spaces is
            // accepted unchanged.
            if (string.IsNullOrEmpty(password))
            {
                LoginPassword.Error = GetString(Resource.String.alert_error_empty);
                ToggleControls(true);
                return;
            }
            // Connect and SaveLogin run on a worker thread. The login is saved only if Connect
            // returned without throwing.
            Task.Run(() =>
            {
                try
                {
                    Main.Client.Connect(username, password);
                    Main.Client.SaveLogin(username, password);
                    RunOnUiThread(() =>
                    {
                        // ClearTask with NewTask makes the dashboard the only activity in the
                        // task, so Back does not return to the login screen.
                        StartActivity(new Intent(this, typeof(Dashboard)).AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask));
                        Finish();
                    });
                }
                catch (ChatClientException ex)
                {
                    // ChatClientException messages are shown as they are. Any other exception is
                    // logged and replaced with a generic message.
                    RunOnUiThread(() => Snackbar.Make(LoginButton, ex.Message, Snackbar.LengthIndefinite)
                        .SetAction(Resource.String.button_dismiss, view => { })
                        .Show());
                }
                catch (Exception ex)
                {
                    Logger?.Error(ex);
                    RunOnUiThread(() => Snackbar.Make(LoginButton, Resource.String.alert_error_unknown, Snackbar.LengthIndefinite)
                        .SetAction(Resource.String.button_dismiss, view => { })
                        .Show());
                }
                // This runs after both the success and failure paths. On success the activity is
                // already finishing.
                RunOnUiThread(() => ToggleControls(true));
            });
        }

        private void ToggleControls(bool isEnabled)
        {
            LoginUsername.Enabled = isEnabled;
            LoginPassword.Enabled = isEnabled;
            LoginButton.Enabled = isEnabled;
            ResetButton.Enabled = isEnabled;
            RegisterButton.Enabled = isEnabled;
            // The progress indicator is visible exactly while the controls are disabled.
            LoginProgress.Visibility = isEnabled ? ViewStates.Invisible : ViewStates.Visible;
        }

        /// <summary>
        /// The flag starts true and is set to false only by the system-keyboard key in OnKey.
        /// Nothing in this class sets it back.
        /// </summary>
        bool useSecureEntry = true; 

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case RegistrationCallback: //returned using internal registration
                    // Both extras must be non-null strings and the result must be OK. Otherwise
                    // the fields are left untouched.
                    if (resultCode == Result.Ok && data?.GetStringExtra(ResultUsername) is string newUsername
                        && data.GetStringExtra(ResultPassword) is string newPassword)
                    {
                        LoginUsername.Text = newUsername;
                        LoginPassword.Text = newPassword;
                        // Logging in directly reuses the same validation and connection path as
                        // the button.
                        LoginAccount(this, EventArgs.Empty);
                    }
                    break;
                case RecoveryCallback: //returned from registration recovery
                    if (resultCode == Result.Ok && data?.GetStringExtra(ResultUsername) is string username &&
                        data.GetStringExtra(ResultPassword) is string password)
                    {
                        LoginUsername.Text = username;
                        LoginPassword.Text = password;
                        LoginAccount(this, EventArgs.Empty);
                    }
                    break;
                default:
                    // Any other request code is passed to the base implementation.
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }
        }

        public override void OnBackPressed()
        {
            //first check if secure keyboard is open, close it if so
            if (SecureKeyboard.Visibility == ViewStates.Visible)
            {
                // Back first hides the custom keyboard. Only a second press reaches the default
                // handling.
                SecureKeyboard.Visibility = ViewStates.Gone;
                return;
            }

            base.OnBackPressed();
        }

        public void OnKey(Android.Views.Keycode primaryCode, Android.Views.Keycode[] keyCodes)
        {
            if ((int)primaryCode == -1) //delete key
            {
                if (LoginPassword.Length() > 0)
                {
                    // This always deletes the last character, whatever the cursor position.
                    LoginPassword.EditableText.Delete(LoginPassword.Length() - 1, LoginPassword.Length());
                }
            }
            else if ((int)primaryCode == -2) //the user wants system keyboard, allow them
            {
                useSecureEntry = false;
                // Soft input is re-enabled on the field so the system keyboard can be forced open
                // and stay available on later focus.
                LoginPassword.ShowSoftInputOnFocus = true;
                var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.ShowSoftInput(LoginPassword, ShowFlags.Forced);
                LoginPassword.RequestFocus();
            }
            else if ((int)primaryCode == -10) //shift/lower
            {
                var currentKeyboard = SecureKeyboard.Keyboard;
                currentKeyboard.SetShifted(!currentKeyboard.IsShifted);
                // The shift key's label shows the opposite case, the one the next press will
                // switch to.
                currentKeyboard.Keys[38].Label = new Java.Lang.String(GetString(currentKeyboard.IsShifted ? Resource.String.key_lower : Resource.String.key_upper));
                SecureKeyboard.InvalidateKey(38); //refresh shift key
            }
            else
            {
                // Codes below 65 are appended as they are. When unshifted, 65 becomes 65 + 32 =
                // 97, turning 'A' into 'a'.
                if (SecureKeyboard.Keyboard.IsShifted || !((int)primaryCode >= 65)) //caps is shifted or non-alphabetic keys
                {
                    LoginPassword.EditableText.Append((char)primaryCode);
                }
                else //caps isn't shifted and && is alphabetic
                {
                    LoginPassword.EditableText.Append((char)((int)primaryCode + 32)); //lowercase
                }
                // The cursor is moved to the end so the next delete and append act on the last
                // character.
                LoginPassword.SetSelection(LoginPassword.Length());
            }
        }
        /// <summary>
        /// The remaining listener methods exist only to satisfy the keyboard interface and do
        /// nothing.
        /// </summary>
        public void OnPress(Keycode primaryCode) { }
        public void OnRelease(Keycode primaryCode) { }
        public void OnText(Java.Lang.ICharSequence text) { }
        public void SwipeDown() { }
        public void SwipeLeft() { }
        public void SwipeRight() { }
        public void SwipeUp() { }
    }
}
