/*
 * Handles a browsable VIEW link whose path starts with /msg, shown as a small non-cancelable
 * dialog, and opens the chat the link names. OnCreate parses the link's path into segments and
 * initialises the client if needed. On a background task it starts the Chat activity with its
 * parent back stack for the two session message events. A link that cannot be parsed is logged to
 * Sentry and the dialog closes.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;

using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Interfaces;

namespace Bellanex.Client.AndroidClient.Activities
{
	[Activity (Name = "com.bellanex.android.PushActivity",
				Label = "@string/app_name",
                ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
				Theme = "@style/Theme.MaterialComponents.Light.Dialog.MinWidth",
				LaunchMode = Android.Content.PM.LaunchMode.SingleInstance,
	            ExcludeFromRecents = true)]
	[Android.App.IntentFilter (new []{Android.Content.Intent.ActionView},
	                           AutoVerify = true,
	                           DataScheme = "telnetec", DataHost = "bellanex.com", DataPathPrefixes = new []{ "/msg" },
	                           Categories = new []{ Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable })]
#pragma warning disable 618
	public class PushHandler: AppCompatActivity
#pragma warning restore 618
    {
        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            SetContentView (Resource.Layout.activity_push);
			// Taps outside the dialog do not close it.
			SetFinishOnTouchOutside (false);

			Sentry.SentrySdk.AddBreadcrumb ("Push Handler dialog created.");
			try {
				var uriParams = new Uri (Intent.DataString);
				var segments = uriParams.AbsolutePath.Split ('/', StringSplitOptions.RemoveEmptyEntries);

				// A link can start the app cold, so the shared client is created here before
				// anything reads it.
				if (Main.Client == null)
					ConfigHelpers.InitClient (ApplicationContext);
				Task.Run (() => {
					// Segment 0 is "msg"; segment 1 is the event name, 2 the session ID and 3 the
					// numeric UidType.
					switch (segments [1]) {
					case "SessionMessageReceived":
					case "SessionMessageSelf":
						// For the path /msg/SessionMessageReceived/42/1 the segments are "msg",
						// "SessionMessageReceived", "42" and "1", giving session id 42 and UidType
						// value 1.
						var sessionId = long.Parse (segments [2]);
						var sessionType = (UidType) int.Parse (segments [3]);


						var intent = new Intent(this, typeof (Chat))
						             .PutExtra ("ID", sessionId)
						             .PutExtra ("Type", (int) sessionType);
						// TaskStackBuilder adds the chat's declared parent activities under it, so
						// pressing back from the chat goes into the app instead of leaving it.
						Android.App.TaskStackBuilder
						       .Create (this)
						       .AddNextIntentWithParentStack (intent)
						       .StartActivities ();
						// Event names other than these two fall through the switch with no action.
						break;
					}
				});
			} catch {
				// Reached when the link data cannot be parsed as a URI, and the dialog is closed.
				Sentry.SentrySdk.CaptureMessage ("Unrecognized URL scheme in push.", level: Sentry.Protocol.SentryLevel.Error);
				Finish ();
			}
        }
    }
}
