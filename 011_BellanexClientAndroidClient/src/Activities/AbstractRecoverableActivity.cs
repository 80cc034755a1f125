/*
 * Base activity that rebuilds the shared client when static state has been lost, for example after
 * the process restarts. When a saved login exists, it checks the connection on a background thread
 * and logs failures rather than throwing them.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Content;
using Android.Support.V7.App;
using System.Threading.Tasks;
using System;
using NLog;
using Bellanex.ChatClient;
using ConfigHelpers = Bellanex.Client.AndroidClient.Utilities.ConfigHelpers;

namespace Bellanex.Client.AndroidClient.Activities
{
    public abstract class AbstractRecoverableActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Main.Client must be restored here, before the login check below dereferences it.
            if (Main.Client is null)
            {
                //we're recovering from a crash, so make sure to find the global instance
                ConfigHelpers.InitClient(ApplicationContext);
            }
            if (Main.Client.IsLoginExist())
            {
                // The connection check runs off the UI thread, and its exceptions are only logged,
                // so OnCreate finishes even if it fails.
                Task.Run(() =>
                {
                    try
                    {
                        Main.Client.CheckConnection();
                    }
                    catch (Exception ex)
                    {
                        LogManager.GetCurrentClassLogger()?.Error(ex, "Error logging in after activity recovery.");
                    }
                });
            }
        }
    }
}
