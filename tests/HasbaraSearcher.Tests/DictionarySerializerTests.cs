/*
 * Checks that a dictionary of sites to link lists, written to a temp file by
 * DictionarySerializer.Serialize, comes back from Deserialize with the same entries, entry order
 * and link order. Both sites share one Url and differ only in Uri and Name, so two entries come
 * back only if the keys stay distinct.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HasbaraSearcher4_8;
using Xunit;

namespace HasbaraSearcher.Tests
{
    public class DictionarySerializerTests
    {
        [Fact]
        public void DeserializeReadsBackWhatSerializeWrote()
        {
            var uno = new Site { Url = "http://uno.example", Uri = "a.html", Name = "Uno", Pais = "AR" };
            var otro = new Site { Url = "http://uno.example", Uri = "b.html", Name = "Otro", Pais = "AR" };
            var path = Path.GetTempFileName();
            DictionarySerializer.Serialize(path, new Dictionary<Site, List<Link>>
            {
                [uno] = new List<Link> { new Link { Text = "gaza", Url = "/1", Site = uno }, new Link { Text = "israel", Url = "/2", Site = uno } },
                [otro] = new List<Link> { new Link { Text = "hamas", Url = "/3", Site = otro } }
            });
            // The target starts with a placeholder entry that the expected result lacks, so the
            // assertion passes only if Deserialize drops existing entries rather than adding to
            // them.
            var read = new Dictionary<Site, List<Link>> { [new Site()] = new List<Link>() };

            DictionarySerializer.Deserialize(path, read);

            // Each entry is flattened to "Name Uri: text url, ..." so a single sequence comparison
            // covers keys, links and their order.
            Assert.Equal(new[] { "Uno a.html: gaza /1, israel /2", "Otro b.html: hamas /3" },
                read.Select(e => e.Key.Name + " " + e.Key.Uri + ": " + string.Join(", ", e.Value.Select(l => l.Text + " " + l.Url))));
        }
    }
}
