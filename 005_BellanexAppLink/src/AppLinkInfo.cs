/*
 * Holds the two parts of a link; IsValid is true exactly when AppLinkBuilder.Build would accept
 * both parts.
 */
using System;

namespace Bellanex.AppLink
{
    public class AppLinkInfo
    {
        /// <summary>
        /// Link Prefix
        /// </summary>
        public string Prefix { get; set; }
        /// <summary>
        /// Link ID
        /// </summary>
        public string LinkID { get; set; }

        public bool IsValid()
        {
            return !String.IsNullOrWhiteSpace(Prefix) && !String.IsNullOrWhiteSpace(LinkID);
        }
    }
}
