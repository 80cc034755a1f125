using System;
using System.Linq;
using HtmlAgilityPack;
using Newtonsoft.Json;

namespace WebUtilities
{
    /// <summary>
    /// View web preview model.
    /// </summary>
    public class WebsitePreview
    {
        /// <summary>
        /// Website title.
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// Article / Video covering.
        /// </summary>
        public Uri Cover { get; set; }

        /// <summary>
        /// Favicon (usually of the website.)
        /// </summary>
        public Uri Favicon { get; set; }

        /// <summary>
        /// Final URL.
        /// </summary>
        public Uri URL { get; set; }

        /// <summary>
        /// Article / Video digest.
        /// </summary>
        public String Digest { get; set; }
    }

    /// <summary>
    /// Utilities for making <see cref="WebsitePreview"/>s.
    /// </summary>
    public static class WebsitePreviewHelpers
    {
        #region Converter
        /// <summary>
        /// Extract a <see cref="WebsitePreview"/> instance of the specified website retrieved from the <see cref="HtmlNode"/>.
        /// </summary>
        /// <param name="uri">Uri of the website.</param>
        /// <param name="html">HTML document the website head.</param>
        /// <returns>A <see cref="WebsitePreview"/> instance.</returns>
        public static WebsitePreview ExtractWebsitePreview(Uri uri, HtmlNode html)
        {
            // URL is always the uri passed in; nothing below changes it.
            var websitePreview = new WebsitePreview() { URL = uri };
            // This step only ever sets Title, Digest and Cover, so for other hosts those stay
            // null.
            PreprocessKnownSites(uri, html, ref websitePreview);
            if (websitePreview.Favicon == null)
            {
                websitePreview.Favicon = FindLargestFavicon(uri, html);
            }
            return websitePreview;
        }

        private static void PreprocessKnownSites(Uri uri, HtmlNode html, ref WebsitePreview websitePreview)
        {
            if (uri.Host.Contains("meipian", StringComparison.OrdinalIgnoreCase))
            {
                // SelectNodes returns null when nothing matches, hence the ?.; only the first
                // matching textarea is read.
                var jsonNode = html.SelectNodes("//body/textarea[@data-article-json='Blade_ArticleJson']")?.FirstOrDefault();
                if (jsonNode == null) return;
                // JSON keys missing from the text leave the matching field null; @abstract maps to
                // the key "abstract", a C# keyword.
                var jsonData = JsonConvert.DeserializeAnonymousType(jsonNode.InnerText,
                    new 
                    {
                        cover_img_url = default(String),
                        title = default(String),
                        @abstract = default(String),
                    });
                websitePreview.Title = jsonData.title;
                websitePreview.Digest = jsonData.@abstract;
                // A null or malformed cover_img_url throws in the Uri constructor; Cover then
                // stays null while Title and Digest are kept.
                try
                {
                    websitePreview.Cover = new Uri(jsonData.cover_img_url);
                }
                catch { }
            }
            return;
        }

        /// <summary>
        /// Find the largest favicon of the specified website from a <see cref="HtmlNode"/>.
        /// </summary>
        /// <param name="uri">Uri of the website.</param>
        /// <param name="html">HTML document the website head.</param>
        /// <returns>The largest favicon.</returns>
        public static Uri FindLargestFavicon(Uri uri, HtmlNode html)
        {
            // Host match is a case-insensitive substring test; these hosts get a fixed icon
            // without reading the page.
            if (uri.Host.Contains("weixin.qq.com", StringComparison.OrdinalIgnoreCase) ||
                uri.Host.Contains("wx.qq.com", StringComparison.OrdinalIgnoreCase))
            {
                return new Uri("https://res.wx.qq.com/a/wx_fed/assets/res/OTE0YTAw.png");
            }
            else if (uri.Host.Contains("baidu.com", StringComparison.OrdinalIgnoreCase))
            {
                return new Uri("https://sm.bdimg.com/static/wiseindex/img/screen_icon_new.png");
            }
            else
            {
                // A rel containing "icon" also covers "shortcut icon" and "apple-touch-icon"; the
                // query is lazy and rerun by each Any, Last and ElementAt below.
                var favicons = (html.SelectNodes("//head/link") ?? Enumerable.Empty<HtmlNode>()).Where(x =>
                    x.Attributes.Contains("rel") && x.Attributes["rel"].Value.Contains("icon", StringComparison.OrdinalIgnoreCase)
                    && x.Attributes.Contains("href"));
                if (!favicons.Any())
                {
                    try
                    {
                        return new UriBuilder()
                        {
                            Scheme = uri.Scheme,
                            Host = uri.Host,
                            Path = "/favicon.ico",
                        }.Uri;
                    }
                    catch
                    {
                        return null;
                    }
                }
                else
                {
                    // Priority:
                    // 1. Touch icons (the last one);
                    // 2. where the href has '.ico' (the last one);
                    // 3. the first one.

                    var result = favicons.Where(
                        x => x.Attributes["rel"].Value.Contains("touch-icon", StringComparison.OrdinalIgnoreCase));
                    if (result.Any()) return ExpandRelativeUri(result.Last().Attributes["href"].Value, uri);
                    result = favicons.Where(
                        x => x.Attributes["href"].Value.Contains(".ico", StringComparison.OrdinalIgnoreCase));
                    if (result.Any()) return ExpandRelativeUri(result.Last().Attributes["href"].Value, uri);
                    // favicons is non-empty here, since the empty case returned above.
                    return ExpandRelativeUri(favicons.ElementAt(0).Attributes["href"].Value, uri);
                }
            }
        }

        /// <summary>
        /// Expand the specified relative path to absolute path of the specified website.
        /// </summary>
        /// <param name="relativePath">Relative path.</param>
        /// <param name="website">The specified website uri.</param>
        /// <returns>Expanded absolute path.</returns>
        private static Uri ExpandRelativeUri(String relativePath, Uri website)
        {
            // A leading dot is stripped, so "./img/a.png" becomes "/img/a.png".
            if (relativePath.Length > 0 && relativePath[0] == '.') relativePath = relativePath.Substring(1);
            if (Uri.IsWellFormedUriString(relativePath, UriKind.Relative))
            {
                return new UriBuilder()
                {
                    Scheme = website.Scheme,
                    Host = website.Host,
                    Path = relativePath,
                }.Uri;
            }
            else if (Uri.IsWellFormedUriString(relativePath, UriKind.Absolute))
            {
                return new UriBuilder(relativePath) { Query = String.Empty }.Uri;
            }
            return null;
        }
        #endregion
    }
}
