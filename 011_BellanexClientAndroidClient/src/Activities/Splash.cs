/*
 * Launcher activity that readies the app and sends the user to the dashboard or to the login
 * screen. On Android M and later it first asks for phone-state and storage permissions when any is
 * missing, and continues from the permission callback; otherwise it goes straight to Initialize.
 * Initialize creates the shared client if needed, deletes a log file in the background and opens
 * the local database. It then either starts a background connect and contact-status refresh and
 * opens the dashboard, or opens the login screen. Either way the splash finishes itself.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Bellanex.Client.AndroidClient.Utilities;
using NLog;
using Sentry;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Name = "com.bellanex.android.SplashActivity", Label = "@string/app_name",
        ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/RENVILIN.Launcher",
        MainLauncher = true, LaunchMode = LaunchMode.SingleInstance)]
    public class Splash : AppCompatActivity
    {
        /// <summary>
        /// Request code that ties the permission result back to the request made in OnCreate.
        /// </summary>
        const Int32 corePermissionCallback = 1;
        Boolean isFirstInit = true;
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            Window.SetStatusBarColor(UIHelpers.ColorFromResource(this, Resource.Color.status_grey));
            if (isFirstInit)
            {
                if (OSHelpers.IsSystemVersionAtLeast((Int32)BuildVersionCodes.M))
                {
                    // The request is made if any one of the three permissions is missing;
                    // Initialize then waits for OnRequestPermissionsResult.
                    if (Android.Support.V4.Content.ContextCompat.CheckSelfPermission(this, Manifest.Permission.ReadPhoneState) != Permission.Granted ||
                        Android.Support.V4.Content.ContextCompat.CheckSelfPermission(this, Manifest.Permission.ReadExternalStorage) != Permission.Granted ||
                        Android.Support.V4.Content.ContextCompat.CheckSelfPermission(this, Manifest.Permission.WriteExternalStorage) != Permission.Granted)
                    {
                        Android.Support.V4.App.ActivityCompat.RequestPermissions(this, new[] {
                            Manifest.Permission.ReadPhoneState,
                            Manifest.Permission.WriteExternalStorage,
                            Manifest.Permission.ReadExternalStorage }, corePermissionCallback);
                        return;
                    }
                }
                Initialize();
            }
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            switch (requestCode)
            {
                case corePermissionCallback:
                    {
                        // Denied permissions are only logged; startup goes on whatever the user
                        // answered.
                        if (grantResults.Any(x => x != Permission.Granted))
                        {
                            Logger?.Warn(message: "One or more required permissions denied.");
                        }
                        Initialize();
                        return;
                    }
            }
        }
        void Initialize()
        {
            // Main.Client is shared app-wide and is created here only when nothing earlier has
            // created it.
            if (Main.Client == null)
            {
                this.ApplicationContext.InitClient(logout: false);
            }
            Task.Run(() =>
            {
                try
                {
                    String file = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                            "RENVILIN App.log");
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
                catch
                {

                }
            });
            try
            {
                // The database and uid are loaded before the login check; exceptions from either
                // call are ignored and startup goes on to that check.
                Main.Client.OpenSQLite();
                Main.Client.LoadUid();
            }
            catch
            {

            }
            if (Main.Client.IsLoginExist())
            {
                // Connecting and refreshing contact status run on a background task so the
                // dashboard opens without waiting; errors there are only logged.
                Task.Run(() =>
                {
                    try
                    {
                        Main.Client.Connect();
                        Main.Client.UpdateContactsListStatus(requestTime: DateTime.Now.ToFileTimeUtc());
                    }
                    catch (Exception ex)
                    {
                        Logger?.Error(ex);
                    }
                });
                this.StartActivity(new Intent(this,
                    typeof(Dashboard)));
                // Finishing takes the splash off the back stack, so going back from the next
                // screen does not return here.
                Finish();
                return;
            }
            this.StartActivity(new Intent(this,
                typeof(AccountLogin)));
            Finish();
        }

        /// <summary>
        /// An empty override makes the back button do nothing while the splash is showing.
        /// </summary>
        public override void OnBackPressed()
        {

        }
    }
}
