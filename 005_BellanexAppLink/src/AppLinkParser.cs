/*
 * Turns a link URL back into an AppLinkInfo by stripping a known host prefix and then splitting
 * the rest at its first slash into Prefix and LinkID. A link that fails any step yields null
 * rather than an exception.
 */
using System;


namespace Bellanex.AppLink
{
    /// <summary>
    /// AppLink Parser
    /// </summary>
    public static class AppLinkParser
    {

        /// <summary>
        /// Parse Link Text to AppLink
        /// </summary>
        /// <param name="link">Link Text</param>
        /// <returns>AppLink</returns>
        public static AppLinkInfo Parse(string link)
        {
            if (!String.IsNullOrWhiteSpace(link))
            {
                // Matching is case-sensitive, so an upper-case scheme or host is not recognized
                // and Parse returns null.
                string text = RemovePrefix(link, new string[]
                {
                    "http://bellanex.example/",
                    "https://bellanex.example/",
                    "http://www.bellanex.example/",
                    "https://www.bellanex.example/",

                    "http://api.bellanex.example/",
                    "https://api.bellanex.example/"
                });

                if (text != null)
                {
                    int pos = text.IndexOf('/');
                    // A position of 0 (empty prefix) and -1 (no slash) both fall through to null.
                    if (pos > 0)
                    {
                        var prefix = text.Substring(0, pos);
                        // Everything after the first slash becomes LinkID, including further
                        // slashes: "g/123/x" gives Prefix "g" and LinkID "123/x". "u/" gives an
                        // empty LinkID, which IsValid rejects.
                        var linkID = text.Substring(pos + 1);

                        return new AppLinkInfo { Prefix = prefix, LinkID = linkID };
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the link minus the first listed prefix it starts with, or null when none match.
        /// </summary>
        private static string RemovePrefix(string link, string[] prefixes)
        {
            if (link != null && prefixes != null && prefixes.Length > 0)
            {
                foreach (var prefix in prefixes)
                {
                    if (prefix != null && link.StartsWith(prefix, StringComparison.InvariantCulture))
                    {
                        return link.Substring(prefix.Length);
                    }
                }
            }

            return null;
        }
    }
}
