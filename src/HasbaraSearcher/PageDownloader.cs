/*
 * Downloads one site's page with HtmlAgilityPack and turns every anchor in it into a Link.
 * DownloadPage must be called first: it loads the page at the site's Url combined with its Uri and
 * stores the parsed document, which GetLinks then reads. GetUrl resolves each anchor's href
 * against the site's Url, and GetText takes its text or, if that is blank, the parent element's
 * text.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HasbaraSearcher
{
    public class PageDownloader
    {
        private readonly HtmlWeb _web = new HtmlWeb();
        private HtmlDocument _document = null;
        private Site _site;

        public PageDownloader(Site site)
        {
            _site = site;
        }
        private string Url
        {
            get
            {
                return Path.Combine(_site.Url, _site.Uri);
            }
        }

        /// <summary>
        /// HtmlWeb.Load makes the HTTP request and parses the response; network errors reach the
        /// caller.
        /// </summary>
        public void DownloadPage()=> _document = _web.Load(Url);
        

        public string Text()=> _document.DocumentNode.InnerHtml;
        
        public IEnumerable<Link> GetLinks()
        {
            if (_document == null)
                throw new Exception("The page " + Url + " was not downloaded");

            // SelectNodes returns null rather than an empty collection when nothing matches, hence
            // the check below.
            var links = _document.DocumentNode.SelectNodes("//a");

            if (links == null)
                return new List<Link>();

            var allLinks = new List<Link>();

            // Every anchor yields a Link, including anchors without an href, whose Url is then
            // empty.
            foreach (var link in links)
            {
                allLinks.Add(new Link
                {
                    Text = GetText(link),
                    Url = GetUrl(link),
                    Site = _site
                });
            }

            return allLinks;
        }

        private string GetUrl(HtmlNode link)
        {
            try
            {
                var url = link?.Attributes["href"]?.Value;

                if (url == null)
                    return string.Empty;


                // Absolute URLs, on the same site or starting with "http", are kept unchanged.
                if (url.StartsWith(_site.Url))
                    return url;

                if (url.StartsWith("http"))
                    return url;

                // Drops a leading slash; an empty href throws and is turned into an empty string
                // by the catch.
                return Path.Combine(_site.Url, url.Substring(url[0] == '/' ? 1 : 0));
            }
            catch
            {
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Anchors with blank text, such as image links, take their parent's text instead; the text
        /// is returned untrimmed.
        /// </summary>
        private string GetText(HtmlNode link)
        {
            if (!string.IsNullOrEmpty(link.InnerText.Trim()))
                return link.InnerText;


            return link.ParentNode.InnerText;
        }
    }
}
