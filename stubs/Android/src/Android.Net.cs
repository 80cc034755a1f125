// Stand-in for Mono.Android's Android.Net namespace (android.net): Uri over System.Uri.
using System;
using System.Linq;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;
        readonly System.Uri parsed;

        Uri(string text)
        {
            // A null string becomes an empty URI here, where Android's Uri.Parse throws on null.
            this.text = text ?? "";
            System.Uri.TryCreate(this.text, UriKind.Absolute, out parsed);
        }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);
        public static readonly Uri Empty = new Uri("");

        public string Scheme => parsed?.Scheme;
        public string Host => parsed?.Host;
        public string Path => parsed != null ? System.Uri.UnescapeDataString(parsed.AbsolutePath) : text;
        public string LastPathSegment => Path?.Split('/').LastOrDefault(s => s.Length > 0);
        /// <summary>
        /// Without a query this gives an empty string and not null as Android does, and the text
        /// stays percent-encoded where Android's Query decodes it.
        /// </summary>
        public string Query => parsed?.Query.TrimStart('?');

        public string GetQueryParameter(string key)
        {
            var query = Query;
            if (string.IsNullOrEmpty(query)) return null;
            foreach (var pair in query.Split('&'))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                if (System.Uri.UnescapeDataString(parts[0]) == key)
                    return parts.Length > 1 ? System.Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : "";
            }
            return null;
        }

        public override string ToString() => text;
        public override bool Equals(object obj) => obj is Uri u && u.text == text;
        public override int GetHashCode() => text.GetHashCode();
    }
}
