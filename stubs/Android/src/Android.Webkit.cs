// Stand-in for Mono.Android's Android.Webkit namespace (android.webkit): a WebView that keeps the URL
// (with the headers it was loaded with) or data it is given and the clients set on it (no page is
// loaded or rendered here); MimeTypeMap
// from a small table of common types.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        /// <summary>
        /// The default is empty here, whereas Android returns the device's default user-agent
        /// string.
        /// </summary>
        public string UserAgentString { get; set; } = "";
        public void SetSupportZoom(bool support) { }
    }

    public class WebView : AbsoluteLayout
    {
        WebViewClient client;
        WebChromeClient chrome;
        readonly List<string> history = new List<string>();

        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url => history.Count == 0 ? null : history[history.Count - 1];
        public string Data { get; private set; }
        /// <summary>The additional HTTP headers the last URL was loaded with (null without).</summary>
        public IDictionary<string, string> Headers { get; private set; }

        public void SetWebViewClient(WebViewClient c) => client = c;
        public void SetWebChromeClient(WebChromeClient c) => chrome = c;
        public WebViewClient WebViewClient => client;
        public WebChromeClient WebChromeClient => chrome;

        public void LoadUrl(string url) => LoadUrl(url, null);
        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders) { history.Add(url); Data = null; Headers = additionalHttpHeaders; }
        /// <summary>
        /// Unlike Android, loading data here leaves Url and the back history unchanged and clears
        /// no Headers.
        /// </summary>
        public void LoadData(string data, string mimeType, string encoding) { Data = data; }
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Data = data; }
        public void Reload() { }
        public void StopLoading() { }
        public bool CanGoBack() => history.Count > 1;
        /// <summary>
        /// Here GoBack simply drops the last URL given to LoadUrl. Android instead moves back
        /// through its navigation list and keeps forward entries.
        /// </summary>
        public void GoBack() { if (history.Count > 1) history.RemoveAt(history.Count - 1); }
        /// <summary>
        /// Unlike Android, which runs the script asynchronously and passes its result to the
        /// callback as a JSON string, this stub runs nothing and calls the callback at once with
        /// null.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback) => resultCallback?.OnReceiveValue(null);
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { }
        public void Destroy() { }
    }

    /// <summary>MIME types by file extension, from a small table of common types.</summary>
    public class MimeTypeMap : Java.Lang.Object
    {
        static readonly Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["txt"] = "text/plain", ["htm"] = "text/html", ["html"] = "text/html", ["css"] = "text/css", ["csv"] = "text/csv", ["xml"] = "text/xml",
            ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png", ["gif"] = "image/gif", ["bmp"] = "image/bmp", ["webp"] = "image/webp",
            ["mp3"] = "audio/mpeg", ["m4a"] = "audio/mp4", ["aac"] = "audio/aac", ["amr"] = "audio/amr", ["wav"] = "audio/x-wav", ["ogg"] = "audio/ogg",
            ["mp4"] = "video/mp4", ["3gp"] = "video/3gpp", ["mkv"] = "video/x-matroska", ["webm"] = "video/webm", ["mov"] = "video/quicktime",
            ["pdf"] = "application/pdf", ["zip"] = "application/zip", ["rar"] = "application/x-rar-compressed", ["7z"] = "application/x-7z-compressed",
            ["apk"] = "application/vnd.android.package-archive", ["json"] = "application/json",
            ["doc"] = "application/msword", ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ["ppt"] = "application/vnd.ms-powerpoint", ["pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();
        public static string GetFileExtensionFromUrl(string url) => System.IO.Path.GetExtension(url?.Split('?', '#')[0] ?? "").TrimStart('.');
        public string GetMimeTypeFromExtension(string extension) => extension != null && types.TryGetValue(extension, out var type) ? type : null;
        public string GetExtensionFromMimeType(string mimeType) { foreach (var kv in types) if (kv.Value == mimeType) return kv.Key; return null; }
        public bool HasExtension(string extension) => extension != null && types.ContainsKey(extension);
    }

    public interface IValueCallback : IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnGeolocationPermissionsHidePrompt() { }
        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }
        public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result) => false;
        public virtual bool OnJsConfirm(WebView view, string url, string message, JsResult result) => false;
        public virtual bool OnJsPrompt(WebView view, string url, string message, string defaultValue, JsPromptResult result) => false;
        public virtual void OnPermissionRequest(PermissionRequest request) { }
        public virtual void OnPermissionRequestCanceled(PermissionRequest request) { }
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public virtual void OnReceivedTitle(WebView view, string title) { }
    }

    public class JsResult : Java.Lang.Object
    {
        public bool? Confirmed { get; private set; }
        public void Confirm() => Confirmed = true;
        public void Cancel() => Confirmed = false;
    }

    public class JsPromptResult : JsResult
    {
        public string Result { get; private set; }
        public void Confirm(string result) { Result = result; Confirm(); }
    }

    public class PermissionRequest : Java.Lang.Object
    {
        public const string ResourceAudioCapture = "android.webkit.resource.AUDIO_CAPTURE";
        public const string ResourceVideoCapture = "android.webkit.resource.VIDEO_CAPTURE";
        /// <summary>
        /// Android returns the resources the page requested and the requesting origin, but here the
        /// list is always empty, Origin is null, and Grant and Deny do nothing.
        /// </summary>
        public string[] GetResources() => new string[0];
        public Android.Net.Uri Origin => null;
        public void Grant(string[] resources) { }
        public void Deny() { }
    }

    public class GeolocationPermissions : Java.Lang.Object
    {
        public interface ICallback : IJavaObject
        {
            void Invoke(string origin, bool allow, bool retain);
        }
    }
}
