// Stand-in for Mono.Android's Java.Util namespace (java.util): Locale. (Java.Util.Regex and
// Java.Util.Concurrent are in AddedForLibraries.cs.)
using Android.Runtime;

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) { Language = language; }
        public Locale(string language, string country) { Language = language; Country = country; }
        public string Language { get; }
        public string Country { get; } = "";
        /// <summary>
        /// Default keeps only the current culture's two-letter language, with an empty Country,
        /// unlike Android's device locale.
        /// </summary>
        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
        public override string ToString() => string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;
    }
}
