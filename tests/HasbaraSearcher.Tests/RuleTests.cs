/*
 * Tests LinkFilter with a keyword list read from a temp file, and PageDownloader against pages
 * served by a local PageServer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace HasbaraSearcher.Tests
{
    public class RuleTests
    {
        [Fact]
        public void FilterKeepsLinksWithAWordStartingWithAKeyword()
        {
            var words = Path.GetTempFileName();
            // Keywords are written one per line with CRLF endings.
            File.WriteAllText(words, "israel\r\ngaza\r\n");
            var links = new[] { "Israel&iacute;es", "Franja de Gaza", "Econom&iacute;a israel&iacute;", "Ataque proisraeli", "El clima" }
                .Select(t => new Link { Text = t }).ToList();

            var relevants = new LinkFilter(new Words(words)).Filter(links);

            // The expected texts are HTML-decoded, lowercased and stripped of accents
            // ("Israel&iacute;es" becomes "israelies"). "Ataque proisraeli" is dropped because the
            // keyword must start a word, and "El clima" because it has no keyword.
            Assert.Equal(new[] { "israelies", "franja de gaza", "economia israeli" }, relevants.Select(l => l.Text));
        }

        [Fact]
        public void GetLinksJoinsHrefsAndTakesTextForImageLinks()
        {
            using var server = new PageServer(new Dictionary<string, string>
            {
                ["/uno.html"] = "<html><body><a href=\"/a.html\">Uno</a><a href=\"c.html\">Sin barra</a><a>Sin href</a>" +
                    "<p>Foto de Gaza <a href=\"http://otro.example/b.html\"><img src=\"b.jpg\"></a></p></body></html>",
                ["/vacia.html"] = "<html><body><p>Nada</p></body></html>"
            });
            var site = new Site { Url = server.Url, Uri = "uno.html" };
            var downloader = new PageDownloader(site);
            // Assert.Throws requires exactly Exception, so GetLinks before DownloadPage must throw
            // that base type and not a subclass.
            Assert.Throws<Exception>(() => downloader.GetLinks());

            downloader.DownloadPage();

            // Relative hrefs with or without a leading slash are both joined as site Url + "/" +
            // path. A link with no href keeps its text and gets an empty Url. The image link takes
            // its paragraph's text "Foto de Gaza " and keeps its absolute href, which is why two
            // spaces appear.
            Assert.Equal(new[] { "Uno " + server.Url + "/a.html", "Sin barra " + server.Url + "/c.html", "Sin href ", "Foto de Gaza  http://otro.example/b.html" },
                downloader.GetLinks().Select(l => l.Text + " " + l.Url));
            var empty = new PageDownloader(new Site { Url = server.Url, Uri = "vacia.html" });
            empty.DownloadPage();
            // A page with no anchors yields an empty result rather than an error.
            Assert.Empty(empty.GetLinks());
        }
    }
}
