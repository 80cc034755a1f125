/*
 * Sets up the shared client: it builds the Android platform config, starts logging and reads the
 * app instance id. It then stores a new ViewModelClient in GlobalConfig, followed by a message
 * resolver bound to that client.
 */
using System;
using Android.Content;
using Chat.Common;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.ChatClient;
using Bellanex.Client.AndroidClient.Implementations;
using Sentry;

namespace Bellanex.Client.AndroidClient.Utilities
{
    internal static class ConfigHelpers
    {
        public static void InitClient(this Context app, bool logout = false)
        {
            if (!logout)
            {
                // On logout the client object already existed, so MessagePack is initialized only otherwise.
                MsgPackInit.Init();
            }

            var platform = new AndroidConfig(app);
            // A failure here is only reported to Sentry. Startup continues, Main.InstanceId keeps
            // its previous value, and the client below is still created.
            try
            {
                CommonFunctions.InitLog(platform);

                Main.InstanceId = CommonFunctions.GetAppId(platform);
            }
            catch (Exception ex)
            {
                SentrySdk.AddBreadcrumb("RENVILIN logging initialization failed.");
                SentrySdk.CaptureException(ex);
            }

            GlobalConfig.Instance.VMClient = new ViewModelClient(platform, 5);
            // Must come after the client assignment, since the resolver is built from the client
            // just stored.
            GlobalConfig.Instance.MessageResolver =
                new MessageParameterResolver(GlobalConfig.Instance.VMClient);
        }
    }
}
