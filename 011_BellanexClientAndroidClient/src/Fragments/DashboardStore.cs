/*
 * Hosts a WebView that, once the activity exists, loads either an inline placeholder page (when
 * there is no session key) or the store start page with the user id and Base64 session key sent as
 * request headers. The nested WebViewClient records the loading state and the last finished URL on
 * the fragment and invalidates the options menu each time. CreateOptionsMenu uses that state to
 * hide menu items, and ProcessOptionItem maps the remaining ones to WebView back, reload and stop.
 * The nested chrome client shows JavaScript alert and confirm calls as native dialogs.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Webkit;
using Binding;

namespace Bellanex.Client.AndroidClient.Fragments
{
    public class DashboardStore : Fragment
    {
        /// <summary>
        /// Inline HTML that centres one grey line of text; it is loaded with a null base URL when
        /// no session exists.
        /// </summary>
        public const string FallbackPage = @"<!DOCTYPE html>
<html lang=""zh-CN"">

<head>
    <meta charset=""utf-8"">
    <title>示例课程点评</title>
</head>

<style>
    .center {
        margin: 0;
        position: absolute;
        top: 50%;
        left: 50%;
        -ms-transform: translate(-50%, -50%);
        transform: translate(-50%, -50%);
    }
</style>

<body>
    <div class=""center"">
        <p style=""font-size: large; color: grey;"">正在加载</p>
    </div>
</body>

</html>";

        /// <summary>
        /// Start page of the store; the back item is hidden while the WebView is on exactly this
        /// URL.
        /// </summary>
        private const string initialUrl = @"https://ping.bellanex.com/m";

        /// <summary>
        /// Set only when a page finishes, so it is null before the first load completes and the
        /// back item shows until then.
        /// </summary>
        private string URL { get; set; }

        /// <summary>
        /// Lets exactly one of reload or stop be visible at a time.
        /// </summary>
        private bool IsLoading { get; set; }

        private store R;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflates with a null root, so layout parameters on the layout's root element are not
            // applied.
            var view = inflater.Inflate(Resource.Layout.store, null);
            R = new store(view);

            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            R.Web.SetWebViewClient(new CustomWebView(this));
            R.Web.SetWebChromeClient(new CustomChrome(this));
            R.Web.Settings.JavaScriptEnabled = true;
            // Allows page scripts to open windows without a user gesture.
            R.Web.Settings.JavaScriptCanOpenWindowsAutomatically = true;

            // Without a session key there is nothing to authenticate with, so only the placeholder
            // is shown.
            if (Main.Client.SessionKey == null)
            {
                R.Web.LoadDataWithBaseURL(null, FallbackPage, @"text/html", @"utf-8", null);
            }
            else
            {
                R.Web.LoadUrl(initialUrl, new Dictionary<string, string>
                {
                    {@"RENVILIN-User-ID", Main.Client.Uid.ToString()},
                    {@"RENVILIN-Session-Key", Convert.ToBase64String(Main.Client.SessionKey)},
                });
            }
        }

        /// <summary>
        /// Not an override of the fragment menu callbacks, so it only runs when called directly
        /// with the menu to adjust.
        /// </summary>
        public void CreateOptionsMenu(IMenu menu)
        {
            if (URL == initialUrl)
            {
                // Any other URL, including a redirect or a different trailing slash, keeps the
                // back item visible.
                menu.FindItem(Resource.Id.dashboard_menu_store_back)?.SetVisible(false);
            }
            if (IsLoading)
            {
                menu.FindItem(Resource.Id.dashboard_menu_store_reload)?.SetVisible(false);
            }
            else
            {
                menu.FindItem(Resource.Id.dashboard_menu_store_stop)?.SetVisible(false);
            }
        }

        /// <summary>
        /// Returns true for the three store items; any other id falls through to the base Fragment
        /// handler.
        /// </summary>
        public bool ProcessOptionItem(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.dashboard_menu_store_back:
                    R.Web.GoBack();
                    return true;
                case Resource.Id.dashboard_menu_store_reload:
                    R.Web.Reload();
                    return true;
                case Resource.Id.dashboard_menu_store_stop:
                    R.Web.StopLoading();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        private void InvalidateOptionsMenu()
        {
            // The activity may be gone when a page event arrives, so the call is null-conditional.
            Activity?.InvalidateOptionsMenu();
        }

        class CustomWebView : WebViewClient
        {
            DashboardStore Fragment { get; }

            public CustomWebView(DashboardStore parent)
            {
                Fragment = parent;
            }

            /// <summary>
            /// Page events update fragment state and rebuild the menu so the reload and stop items
            /// swap.
            /// </summary>
            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                Fragment.IsLoading = true;
                Fragment.InvalidateOptionsMenu();
                base.OnPageStarted(view, url, favicon);
            }

            public override void OnPageFinished(WebView view, string url)
            {
                Fragment.IsLoading = false;
                // Stores the URL that finished loading, which later drives whether the back item
                // is shown.
                Fragment.URL = url;
                Fragment.InvalidateOptionsMenu();
                base.OnPageFinished(view, url);
            }
        }

        /// <summary>
        /// Apart from alert and confirm, the overrides only defer to the default WebChromeClient
        /// behaviour.
        /// </summary>
        class CustomChrome : WebChromeClient
        {
            DashboardStore Fragment { get; }

            public CustomChrome(DashboardStore parent)
            {
                Fragment = parent;
            }

            public override void OnGeolocationPermissionsHidePrompt()
            {
                base.OnGeolocationPermissionsHidePrompt();
            }

            public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
            {
                base.OnGeolocationPermissionsShowPrompt(origin, callback);
            }

            public override bool OnJsAlert(WebView view, string url, string message, JsResult result)
            {
                // Not cancelable, so the only way out is OK, which confirms the result; returning
                // true tells the WebView the app handled the alert.
                var dialog = new AlertDialog.Builder(Fragment.Context)
                    .SetIcon(Android.Resource.Drawable.IcDialogAlert)
                    .SetCancelable(false)
                    .SetTitle(Resource.String.dashboard_store_jsalert_title)
                    .SetMessage(message)
                    .SetPositiveButton(Resource.String.dashboard_store_jsalert_ok, (sender, args) =>
                    {
                        result.Confirm();
                    });

                dialog.Show();
                return true;
            }

            public override bool OnJsConfirm(WebView view, string url, string message, JsResult result)
            {
                // Yes confirms and No cancels the JavaScript confirm, so the page's call returns
                // true or false.
                var dialog = new AlertDialog.Builder(Fragment.Context)
                    .SetIcon(Android.Resource.Drawable.IcDialogAlert)
                    .SetCancelable(false)
                    .SetTitle(Resource.String.dashboard_store_jsalert_title)
                    .SetMessage(message)
                    .SetPositiveButton(Resource.String.dashboard_store_jsconfirm_yes, (sender, args) =>
                    {
                        result.Confirm();
                    })
                    .SetNegativeButton(Resource.String.dashboard_store_jsconfirm_no, (sender, args) =>
                    {
                        result.Cancel();
                    });

                dialog.Show();
                return true;
            }

            public override bool OnJsPrompt(WebView view, string url, string message, string defaultValue, JsPromptResult result)
            {
                return base.OnJsPrompt(view, url, message, defaultValue, result);
            }

            public override void OnPermissionRequest(PermissionRequest request)
            {
                base.OnPermissionRequest(request);
            }

            public override void OnPermissionRequestCanceled(PermissionRequest request)
            {
                base.OnPermissionRequestCanceled(request);
            }
        }
    }
}
