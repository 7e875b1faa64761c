/*
 * Holds one anchor's text and resolved URL, with a reference to the Site it was found on.
 */
namespace HasbaraSearcher
{
   public class Link
    {
        public string Text { get; set; } = string.Empty;
        public string Url { get; set; } = string.Empty;

        /// <summary>
        /// Set by PageDownloader and serialized with each link, so the XML report repeats the
        /// site's fields for every link.
        /// </summary>
        public Site Site { get; set; }
    }
}
