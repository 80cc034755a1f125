// Stand-in for Mono.Android's Java.Net namespace (java.net): URL over System.Uri.
using System;

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        public URL(string spec) { Uri = new Uri(spec); }
        public Uri Uri { get; }
        public string Host => Uri.Host;
        public string Path => Uri.AbsolutePath;
        public string Protocol => Uri.Scheme;
        public override string ToString() => Uri.ToString();
    }
}
