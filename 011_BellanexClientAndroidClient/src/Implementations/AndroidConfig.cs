/*
 * Supplies Android-specific platform information through IPlatformInfo: the connection config text
 * from a bundled asset, the app's personal folder, and a ClientDeviceInfo built from
 * Plugin.DeviceInfo. Building the device info also tags the Sentry scope with the SDK level and
 * model.
 */
using Android.Content;
using Bellanex.ChatClient;
using Bellanex.Interfaces;
using Plugin.DeviceInfo;
using Sentry;
using System;
using System.IO;
using System.Globalization;

namespace Bellanex.Client.AndroidClient.Implementations
{
	public class AndroidConfig : IPlatformInfo
	{
		private readonly Context context;

		public AndroidConfig(Context app)
		{
			context = app;
		}

		public string GetClientConfig() 
		{
			// Reads the whole asset as text, and the using block disposes the reader and its asset
			// stream.
			using(var reader = new StreamReader(context.Assets.Open("connection.data")))
				return reader.ReadToEnd();
		}

        public string GetRootFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

		public ClientDeviceInfo GetClientDeviceInfo()
		{
			var di = new DeviceInfoImplementation();
			var clientInfo = new ClientDeviceInfo
			{
				DeviceID = di.Id,
				Idiom = di.Idiom.ToString(),
				Model = di.Model,
				Platform = di.Platform.ToString(),
				Version = di.Version,
				VersionNumber = $"{di.VersionNumber.Major}.{di.VersionNumber.Minor}"
			};
			// Every call reconfigures the Sentry scope. An SdkInt of 28 is sent as the tag "28",
			// formatted with the invariant culture.
			SentrySdk.ConfigureScope(scope =>
			{
				scope.SetTag("android", ((int) Android.OS.Build.VERSION.SdkInt).ToString(CultureInfo.InvariantCulture));
				scope.SetExtra("Model", clientInfo.Model);
			});
			return clientInfo;
		}
	}
}
