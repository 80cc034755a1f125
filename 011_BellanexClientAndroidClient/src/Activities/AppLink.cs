/*
 * Handles links to user and group pages opened from a browser or another app, through either
 * http(s) or a custom scheme. OnCreate checks that the link parses and has a route segment. When a
 * login exists, it forwards the URL in Link mode to ScratchPad and closes. Without a login it
 * shows a notice and stays open as a dialog. A link that cannot be read is logged to Sentry, and
 * the dialog closes.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using DavideSteduto.FlexibleAdapter;
using Bellanex.ChatClient.Utilities;
using Bellanex.ChatClient.VM;
using Java.Util;
using Newtonsoft.Json;
using Sentry;
using Sentry.Protocol;
using System;
using System.Collections.Generic;
using ZhangHai.MaterialProgressBar;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Models;
using Array = Java.Lang.Reflect.Array;
using List = System.Collections.Generic.List<Bellanex.Client.AndroidClient.Models.Invitation>;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(
        Name = "com.bellanex.android.AppLinkActivity",
        Label = "@string/app_name",
        Theme = "@style/Theme.MaterialComponents.Light.Dialog.MinWidth",
        LaunchMode = LaunchMode.SingleInstance,
        ExcludeFromRecents = true,
        ScreenOrientation = ScreenOrientation.Portrait)]
    [IntentFilter(new[] { Intent.ActionView }, AutoVerify = true, DataSchemes = new[] { "http", "https" }, DataHost = "bellanex.example", DataPathPrefixes = new[] { "/u", "/g" }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable })]
    [IntentFilter(new[] { Intent.ActionView }, DataScheme = "telnetec", DataHost = "bellanex.example", DataPathPrefixes = new[] { "/u", "/g" }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable })]
    public partial class AppLink : AbstractRecoverableActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.link_handler);
            // The dialog-themed activity must not close when the user touches outside its bounds.
            SetFinishOnTouchOutside(false);

            SentrySdk.AddBreadcrumb("Link Handler dialog created.");
            string[] segments;
            try
            {
                // Validate URL
                segments = new Uri(Intent.DataString).Segments;

                // Appearence
                if ((Main.Client?.IsLoginExist()) ?? false)
                {
                    switch (segments[1].ToLowerInvariant())
                    {
                        case "g/": AppLinkNotes.SetText(Resource.String.link_confirm_join_group); break;
                        case "u/": AppLinkNotes.SetText(Resource.String.confirm_add_account); break;
                        default: return;
                    }
                }
                else // not logged in
                {
                    AppLinkNotes.SetText(Resource.String.not_signed_in);
                    AppIcon.Visibility = ViewStates.Visible;
                    ProgressBar.Visibility = ViewStates.Invisible; // 不能设置为Gone，否则动画会播放不起来
                    return;
                }
            }
            catch
            {
                // Any failure above, including a null or malformed DataString, is recorded with
                // the raw link before the dialog closes.
                SentrySdk.CaptureMessage("Error parsing link: " + (Intent.DataString ?? "null"), SentryLevel.Error);
                Finish();
                return;
            }

            this.StartActivity(new Intent(this, typeof(ScratchPad)).PutExtra("Mode", (int)ScratchPadModes.Link)
                    .PutExtra("URL", Intent.DataString.Replace("telnetec://", "https://", StringComparison.OrdinalIgnoreCase)));
            Finish();
        }


        protected override void OnDestroy()
        {
            SentrySdk.AddBreadcrumb("Link Handler dialog destroyed.");
            base.OnDestroy();
        }
    }
}
