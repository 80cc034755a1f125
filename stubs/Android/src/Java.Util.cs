// Stand-in for Mono.Android's Java.Util, Java.Net and Java.Lang.Reflect namespaces: the few types the
// app names, over their .NET counterparts (Java.Util.Regex / .Concurrent are in AddedForLibraries.cs).
using System;
using Android.Runtime;

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) { Language = language; }
        public Locale(string language, string country) { Language = language; Country = country; }
        public string Language { get; }
        public string Country { get; } = "";
        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
        public override string ToString() => string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;
    }
}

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

namespace Java.Lang.Reflect
{
    public class Method : Java.Lang.Object
    {
        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args) => null;
    }

    public static class Array
    {
        public static int GetLength(Java.Lang.Object array) => 0;
    }
}
