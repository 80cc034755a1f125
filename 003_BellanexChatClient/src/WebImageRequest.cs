/*
 * Holds one queued download for WebImageCache: URL, extension, an opaque Tag passed back to
 * callbacks, and completion, error and progress callbacks.
 */
using System;

namespace Bellanex.ChatClient
{
    public class WebImageRequest
    {
        public string Url;
        public Action<string, object> CallBack;
        public Action<Exception, object> ErrorCallBack;
        public Action<long, long> ProgressCallBack;
        public object Tag;
        public string Ext;
    }
}
