/*
 * Runs sign-up by mobile number in three steps. OnCreate fills the fields from the login screen's
 * extras, wires the buttons and loads the first captcha. SendCode checks the number and the
 * captcha answer, then asks for an SMS code on a worker thread, fetching a new captcha whenever
 * the request fails. Register checks the code, password and nickname, creates the account on a
 * worker thread and returns the number and password as this screen's result. Blocking calls always
 * run in Task.Run, and every view change goes back through RunOnUiThread.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using Bellanex.ChatClient;
using Bellanex.Client.AndroidClient.Utilities;
using NLog;

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Sign-up with a mobile number: the captcha guards the SMS code, and the code, password and
    /// nickname create the account. The new credentials go back to AccountLogin, which signs in
    /// with them.
    /// </summary>
    [Activity(
        Label = "@string/app_name",
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/RENVILIN.App.NoActionBar",
        Name = "com.bellanex.android.RegisterActivity"
    )]
    public class AccountRegister : AppCompatActivity
    {
        /// <summary>
        /// Static so that the static LoadCaptcha, which AccountRecovery also calls, can log through
        /// it.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private Binding.account_register R;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.account_register);
            R = new Binding.account_register(this);

            // What was typed on the login screen is the starting point of the sign-up.
            R.RegisterUsername.Text = Intent.GetStringExtra("Username");
            R.RegisterPassword.Text = Intent.GetStringExtra("Password");

            // Tapping the image fetches a fresh captcha, so a user who cannot read one can ask for
            // another.
            R.RegisterCaptchaImage.Click += (sender, args) => LoadCaptcha();
            R.RegisterSMSButton.Click += SendCode;
            R.RegisterButton.Click += Register;
            // Finishing without SetResult gives the caller a canceled result, so no credentials
            // are passed back on this path.
            R.LoginButton.Click += (sender, args) => Finish();
            R.ResetButton.Click += GoToRecovery;

            // Loaded at start so that an image is already showing before the SMS button can be
            // used.
            LoadCaptcha();
        }

        private void LoadCaptcha() => LoadCaptcha(this, R.RegisterCaptchaImage);

        /// <summary>
        /// Each captcha image is tied to the GUID that GetCaptcha stores, so a new image replaces
        /// the answer the SMS request sends. AccountRecovery loads its captcha the same way.
        /// </summary>
        internal static void LoadCaptcha(Activity activity, Android.Widget.ImageView image)
        {
            // The captcha is fetched off the UI thread, and only setting the bitmap goes back to
            // it; on failure the error is only logged and the previous image stays.
            Task.Run(() =>
            {
                try
                {
                    var data = WebApis.GetCaptcha();
                    // BitmapFactory returns null for bytes it cannot decode, so undecodable data
                    // leaves an empty image rather than throwing.
                    var bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length);
                    activity.RunOnUiThread(() => image.SetImageBitmap(bitmap));
                }
                catch (Exception ex)
                {
                    Logger?.Error(ex);
                }
            });
        }

        private void SendCode(object sender, EventArgs e)
        {
            UIHelpers.HideKeyboard(this);
            // The trimmed number is written back into the field, so the field shows exactly what
            // is sent.
            var mobile = R.RegisterUsername.Text = R.RegisterUsername.Text.Trim();
            var captcha = R.RegisterCaptcha.Text.Trim();
            // The number is checked before the captcha, so only the first empty field is flagged
            // on each tap.
            if (string.IsNullOrEmpty(mobile))
            {
                R.RegisterUsername.Error = GetString(Resource.String.alert_error_empty);
                return;
            }
            if (string.IsNullOrEmpty(captcha))
            {
                R.RegisterCaptcha.Error = GetString(Resource.String.alert_error_empty);
                return;
            }

            // The button stays disabled until the request ends, so a second tap cannot send
            // another SMS while one is pending.
            R.RegisterSMSButton.Enabled = false;
            Task.Run(() =>
            {
                try
                {
                    // Sends the captcha answer together with the number; the answer must belong to
                    // the image currently shown.
                    WebApis.AccountSendRegisterSms(captcha, mobile);
                    RunOnUiThread(() => Snackbar.Make(R.RegisterButton, Resource.String.prompt_sms_code_sent, Snackbar.LengthLong).Show());
                }
                catch (ChatClientException ex)
                {
                    // A captcha is good for one request only, so a new one is fetched after a
                    // refusal.
                    RunOnUiThread(() => Snackbar.Make(R.RegisterButton, ex.Message, Snackbar.LengthLong).Show());
                    LoadCaptcha();
                }
                catch (Exception ex)
                {
                    Logger?.Error(ex);
                    // Unexpected exceptions show a generic message instead of their own text, and
                    // they are also logged.
                    RunOnUiThread(() => Snackbar.Make(R.RegisterButton, Resource.String.alert_error_unknown, Snackbar.LengthLong).Show());
                    LoadCaptcha();
                }
                // Neither catch rethrows, so the button is re-enabled after success and after
                // either failure.
                RunOnUiThread(() => R.RegisterSMSButton.Enabled = true);
            });
        }

        private void Register(object sender, EventArgs e)
        {
            UIHelpers.HideKeyboard(this);
            // The controls are disabled before validation, so each failing check must enable them
            // again before it returns.
            ToggleControls(false);
            var mobile = R.RegisterUsername.Text = R.RegisterUsername.Text.Trim();
            var code = R.RegisterTFA.Text.Trim();
            // The password alone is not trimmed, so leading or trailing spaces stay part of it.
            var password = R.RegisterPassword.Text;
            var nickname = R.RegisterNickname.Text.Trim();
            // The checks run in field order (number, code, password, nickname) and stop at the
            // first failure.
            if (string.IsNullOrEmpty(mobile))
            {
                R.RegisterUsername.Error = GetString(Resource.String.alert_error_empty);
                ToggleControls(true);
                return;
            }
            if (string.IsNullOrEmpty(code))
            {
                R.RegisterTFA.Error = GetString(Resource.String.alert_error_empty);
                ToggleControls(true);
                return;
            }
            if (string.IsNullOrEmpty(password))
            {
                R.RegisterPassword.Error = GetString(Resource.String.alert_error_empty);
                ToggleControls(true);
                return;
            }
            if (string.IsNullOrEmpty(nickname))
            {
                R.RegisterNickname.Error = GetString(Resource.String.alert_error_empty);
                ToggleControls(true);
                return;
            }
            // Usernames longer than 64 characters are refused on the login screen too.
            if (nickname.Length > 64)
            {
                R.RegisterNickname.Error = GetString(Resource.String.alert_error_long);
                ToggleControls(true);
                return;
            }

            Task.Run(() =>
            {
                try
                {
                    // Argument order is nickname, SMS code, mobile number, password.
                    WebApis.AccountRegister(nickname, code, mobile, password);
                    RunOnUiThread(() =>
                    {
                        // The mobile number is handed back as the username, so AccountLogin signs
                        // in with the number that was just registered.
                        SetResult(Result.Ok, new Intent()
                            .PutExtra(AccountLogin.ResultUsername, mobile)
                            .PutExtra(AccountLogin.ResultPassword, password));
                        Finish();
                    });
                }
                catch (ChatClientException ex)
                {
                    // An indefinite Snackbar with an empty dismiss action keeps the error on
                    // screen until the user closes it.
                    RunOnUiThread(() => Snackbar.Make(R.RegisterButton, ex.Message, Snackbar.LengthIndefinite)
                        .SetAction(Resource.String.button_dismiss, view => { })
                        .Show());
                }
                catch (Exception ex)
                {
                    Logger?.Error(ex);
                    RunOnUiThread(() => Snackbar.Make(R.RegisterButton, Resource.String.alert_error_unknown, Snackbar.LengthIndefinite)
                        .SetAction(Resource.String.button_dismiss, view => { })
                        .Show());
                }
                // Runs after every outcome, success included, since nothing above returns early.
                RunOnUiThread(() => ToggleControls(true));
            });
        }

        /// <summary>
        /// The recovery screen answers AccountLogin in this screen's place, so its credentials
        /// still reach the login.
        /// </summary>
        private void GoToRecovery(object sender, EventArgs e)
        {
            // Only the number is passed on; the password typed here does not reach the recovery
            // screen.
            StartActivity(new Intent(this, typeof(AccountRecovery))
                .PutExtra("Username", R.RegisterUsername.Text)
                .AddFlags(ActivityFlags.ForwardResult));
            // Finishing right away means back from the recovery screen leads past this one.
            Finish();
        }

        /// <summary>
        /// The SMS button and the captcha field are left alone here; SendCode manages the SMS
        /// button itself.
        /// </summary>
        private void ToggleControls(bool isEnabled)
        {
            R.RegisterUsername.Enabled = isEnabled;
            R.RegisterTFA.Enabled = isEnabled;
            R.RegisterPassword.Enabled = isEnabled;
            R.RegisterNickname.Enabled = isEnabled;
            R.RegisterButton.Enabled = isEnabled;
            R.LoginButton.Enabled = isEnabled;
            R.ResetButton.Enabled = isEnabled;
            // The progress indicator is shown exactly while the controls are disabled.
            R.RegisterProgress.Visibility = isEnabled ? ViewStates.Invisible : ViewStates.Visible;
        }
    }
}
