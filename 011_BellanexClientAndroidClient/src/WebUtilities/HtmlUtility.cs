using System.Collections.Generic;
using System.Dynamic;
using System.Net;
using HtmlAgilityPack;

namespace Bellanex.HtmlExtractor
{
    /// <summary>
    /// Reads the article of a shared page: its title, from the page's own title or, failing
    /// that, its first heading.
    /// </summary>
    public class HtmlUtility
    {
        /// <summary>
        /// Returns the fields found as a dictionary-like object; "Title" is always there, empty when
        /// the page names none.
        /// </summary>
        public object ExtractHtml(string url, string HTML)
        {
            var document = new HtmlDocument();
            document.LoadHtml(HTML ?? string.Empty);

            var title = document.DocumentNode.SelectSingleNode("//head/title")?.InnerText;
            if (string.IsNullOrWhiteSpace(title))
            {
                title = document.DocumentNode.SelectSingleNode("//h1")?.InnerText;
            }

            IDictionary<string, object> result = new ExpandoObject();
            result["Title"] = WebUtility.HtmlDecode(title ?? string.Empty).Trim();
            return result;
        }
    }
}
