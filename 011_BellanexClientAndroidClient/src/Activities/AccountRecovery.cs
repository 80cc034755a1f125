/*
 * Lets a user set a new password with an SMS code sent to their mobile number. OnCreate loads the
 * layout, fills the number from the intent's "Username" extra, wires the captcha, SMS and reset
 * handlers and fetches a first captcha. SendCode checks the number and captcha and asks the server
 * for the code; Reset checks the number, code and password and asks the server for the reset. Both
 * server calls run on a worker thread and post their outcome back through RunOnUiThread.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Button;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Bellanex.ChatClient;
using Bellanex.Client.AndroidClient.Utilities;
using NLog;

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Password reset with the SMS code sent to the account's mobile number; the captcha guards
    /// the SMS request. The new credentials go back to AccountLogin, which signs in with them.
    /// </summary>
    [Activity(
        Label = "@string/app_name",
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/RENVILIN.App.NoActionBar",
        Name = "com.bellanex.android.RecoveryActivity"
    )]
    public class AccountRecovery : AppCompatActivity
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Each of these properties looks its view up again on every access, so they are null until
        /// SetContentView in OnCreate has run.
        /// </summary>
        private AppCompatEditText RecoveryUsername => FindViewById<AppCompatEditText>(Resource.Id.RecoveryUsername);

        private AppCompatEditText RecoveryCaptcha => FindViewById<AppCompatEditText>(Resource.Id.RecoveryCaptcha);

        private AppCompatImageView RecoveryCaptchaImage => FindViewById<AppCompatImageView>(Resource.Id.RecoveryCaptchaImage);

        private AppCompatEditText RecoveryTFA => FindViewById<AppCompatEditText>(Resource.Id.RecoveryTFA);

        private MaterialButton RecoverySMSButton => FindViewById<MaterialButton>(Resource.Id.RecoverySMSButton);

        private AppCompatEditText RecoveryPassword => FindViewById<AppCompatEditText>(Resource.Id.RecoveryPassword);

        private MaterialButton RecoveryButton => FindViewById<MaterialButton>(Resource.Id.RecoveryButton);

        private ContentLoadingProgressBar RecoveryProgress => FindViewById<ContentLoadingProgressBar>(Resource.Id.RecoveryProgress);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.account_recovery);

            RecoveryUsername.Text = Intent.GetStringExtra("Username");

            // Tapping the image asks for a new captcha through the same call OnCreate makes at its
            // end.
            RecoveryCaptchaImage.Click += (sender, args) => LoadCaptcha();
            RecoverySMSButton.Click += SendCode;
            RecoveryButton.Click += Reset;

            LoadCaptcha();
        }

        /// <summary>
        /// Captcha loading is delegated to AccountRegister.LoadCaptcha with this activity and its
        /// image view.
        /// </summary>
        private void LoadCaptcha() => AccountRegister.LoadCaptcha(this, RecoveryCaptchaImage);

        private void SendCode(object sender, EventArgs e)
        {
            UIHelpers.HideKeyboard(this);
            // The trimmed number is written back into the field, so the user sees exactly what is
            // sent.
            var mobile = RecoveryUsername.Text = RecoveryUsername.Text.Trim();
            var captcha = RecoveryCaptcha.Text.Trim();
            // Only empty fields are refused here; checking the number and captcha is left to the
            // server.
            if (string.IsNullOrEmpty(mobile))
            {
                RecoveryUsername.Error = GetString(Resource.String.alert_error_empty);
                return;
            }
            if (string.IsNullOrEmpty(captcha))
            {
                RecoveryCaptcha.Error = GetString(Resource.String.alert_error_empty);
                return;
            }

            // The button stays disabled while the request runs, so repeated taps cannot start a
            // second SMS request; it is enabled again after success or failure.
            RecoverySMSButton.Enabled = false;
            Task.Run(() =>
            {
                try
                {
                    WebApis.AccountSendResetPasswordSMS(captcha, mobile);
                    RunOnUiThread(() => Snackbar.Make(RecoveryButton, Resource.String.prompt_sms_code_sent, Snackbar.LengthLong).Show());
                }
                catch (ChatClientException ex)
                {
                    // A ChatClientException's own message is shown, and a new captcha is loaded so
                    // the next request uses a fresh one.
                    RunOnUiThread(() => Snackbar.Make(RecoveryButton, ex.Message, Snackbar.LengthLong).Show());
                    LoadCaptcha();
                }
                catch (Exception ex)
                {
                    // Any other failure is logged and shown as a generic error, again followed by
                    // a new captcha.
                    Logger?.Error(ex);
                    RunOnUiThread(() => Snackbar.Make(RecoveryButton, Resource.String.alert_error_unknown, Snackbar.LengthLong).Show());
                    LoadCaptcha();
                }
                RunOnUiThread(() => RecoverySMSButton.Enabled = true);
            });
        }

        private void Reset(object sender, EventArgs e)
        {
            UIHelpers.HideKeyboard(this);
            // The controls are disabled and the progress bar shown before validation, so each
            // early return below has to enable them again.
            ToggleControls(false);
            var mobile = RecoveryUsername.Text = RecoveryUsername.Text.Trim();
            var code = RecoveryTFA.Text.Trim();
            // Unlike the number and the code, the password is taken untrimmed, exactly as typed.
            var password = RecoveryPassword.Text;
            if (string.IsNullOrEmpty(mobile))
            {
                RecoveryUsername.Error = GetString(Resource.String.alert_error_empty);
                ToggleControls(true);
                return;
            }
            if (string.IsNullOrEmpty(code))
            {
                RecoveryTFA.Error = GetString(Resource.String.alert_error_empty);
                ToggleControls(true);
                return;
            }
            if (string.IsNullOrEmpty(password))
            {
                RecoveryPassword.Error = GetString(Resource.String.alert_error_empty);
                ToggleControls(true);
                return;
            }

            Task.Run(() =>
            {
                try
                {
                    WebApis.AccountResetPassword(code, mobile, password);
                    RunOnUiThread(() =>
                    {
                        // On success, the number and new password go back to the caller under
                        // AccountLogin's result keys, and the activity closes.
                        SetResult(Result.Ok, new Intent()
                            .PutExtra(AccountLogin.ResultUsername, mobile)
                            .PutExtra(AccountLogin.ResultPassword, password));
                        Finish();
                    });
                }
                catch (ChatClientException ex)
                {
                    // Indefinite snackbars stay until the user dismisses them; the empty action
                    // gives the bar a dismiss button.
                    RunOnUiThread(() => Snackbar.Make(RecoveryButton, ex.Message, Snackbar.LengthIndefinite)
                        .SetAction(Resource.String.button_dismiss, view => { })
                        .Show());
                }
                catch (Exception ex)
                {
                    Logger?.Error(ex);
                    RunOnUiThread(() => Snackbar.Make(RecoveryButton, Resource.String.alert_error_unknown, Snackbar.LengthIndefinite)
                        .SetAction(Resource.String.button_dismiss, view => { })
                        .Show());
                }
                // This is queued after every outcome, so a failed reset leaves the form editable
                // for another attempt.
                RunOnUiThread(() => ToggleControls(true));
            });
        }

        private void ToggleControls(bool isEnabled)
        {
            RecoveryUsername.Enabled = isEnabled;
            RecoveryTFA.Enabled = isEnabled;
            RecoveryPassword.Enabled = isEnabled;
            RecoveryButton.Enabled = isEnabled;
            // The progress bar shows exactly while the controls are disabled; the captcha and SMS
            // button are left alone, so a code can still be requested during a reset.
            RecoveryProgress.Visibility = isEnabled ? ViewStates.Invisible : ViewStates.Visible;
        }
    }
}
