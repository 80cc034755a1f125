/*
 * Builds a link URL from an AppLinkInfo by joining a fixed host, the prefix and the link ID with
 * single slashes, rejecting null info and blank parts.
 */
using System;

namespace Bellanex.AppLink
{
    public static class AppLinkBuilder
    {
        public static string Build(AppLinkInfo linkInfo, bool https)
        {
            if (linkInfo == null)
            {
                throw new ArgumentNullException(nameof(linkInfo));
            }

            if (String.IsNullOrWhiteSpace(linkInfo.Prefix))
            {
                throw new ArgumentException("Prefix is Empty", nameof(linkInfo.Prefix));
            }

            if (String.IsNullOrWhiteSpace(linkInfo.LinkID))
            {
                throw new ArgumentException("LinkID is Empty", nameof(linkInfo.LinkID));
            }

            var baseUrl = https ? "https://bellanex.example/" : "http://bellanex.example/";

            return $"{baseUrl.TrimEnd('/')}/{linkInfo.Prefix.Trim('/')}/{linkInfo.LinkID.TrimStart('/')}";
        }
    }
}
