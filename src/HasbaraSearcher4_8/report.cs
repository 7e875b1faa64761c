/*
 * Holds the blacklist of banned phrases and the XML storage of scan results. BlackList is a single
 * instance created on first use, which reads BlackList.txt then and keeps it for the life of the
 * process. DictionarySerializer flattens the site-to-links dictionary into one ReportXML for
 * XmlSerializer, and Deserialize rebuilds the per-site grouping from the Site stored with each
 * link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections;

namespace HasbaraSearcher4_8
{
     class BlackList
    {
        private static BlackList _blackList;

        public List<string> WordsBlackList { get; private set; }

        public static BlackList Instance {
            get {
                if(_blackList==null)
                {
                    _blackList = new BlackList();
                }
                return _blackList;
            }
        }

        /// <summary>
        /// Case-insensitive substring test, unlike LinkFilter's word-prefix test: the entry "video"
        /// bans "Videos de la semana" and also "supervideo". An empty list bans nothing.
        /// </summary>
        public bool IsBanned(string text)
        {
            foreach(var word in WordsBlackList)
            {
                if (text.ToLower().Contains(word.ToLower()))
                    return true;
            }

            return false;
        }

        private BlackList()
        {
            // Read once, so changes to BlackList.txt take effect only after a restart; lines are
            // split on CRLF and blank lines are dropped.
            var content = File.ReadAllText("BlackList.txt");
            WordsBlackList = content.Split(new String[] { "\r\n" }
            , StringSplitOptions.RemoveEmptyEntries).ToList();
        }

    }

    public class DictionarySerializer
    {


        /// <summary>
        /// The cast requires every value to be a List&lt;Link&gt;. The file keeps no per-site
        /// grouping; only each link's own Site records where it came from.
        /// </summary>
        public static void Serialize(string path,IDictionary dictionary)
        {
            var lista = new List<HasbaraSearcher.Link>();
            foreach (var key in dictionary.Keys)
            {
                lista.AddRange((List<HasbaraSearcher.Link>)dictionary[key]);
            }

            ReportXML report = new ReportXML();
            report.Links= lista;

            System.Xml.Serialization.XmlSerializer writer =
                new System.Xml.Serialization.XmlSerializer(typeof(ReportXML));

            using (System.IO.StreamWriter file =
                new StreamWriter(path))
            {
                writer.Serialize(file, report);
            }

           
        }

        public static void Deserialize(string path, IDictionary dictionary)
        {
            // Existing entries are discarded, so afterwards the dictionary holds only what the
            // file contains.
            dictionary.Clear();

            using (StreamReader reader = new StreamReader(path))
            {
                System.Xml.Serialization.XmlSerializer serializer =
                    new System.Xml.Serialization.XmlSerializer(typeof(ReportXML));
                ReportXML report = (ReportXML)serializer.Deserialize(reader);

                foreach (var link in report.Links)
                {
                    // Each Link carries its own copy of its Site, so links are grouped on the site's
                    // fields.
                    var site = dictionary.Keys.Cast<HasbaraSearcher.Site>().FirstOrDefault(s => s.Url == link.Site.Url
                        && s.Uri == link.Site.Uri && s.Name == link.Site.Name && s.Pais == link.Site.Pais);
                    if (site == null)
                        dictionary.Add(site = link.Site, new List<HasbaraSearcher.Link>());
                    ((List<HasbaraSearcher.Link>)dictionary[site]).Add(link);
                }
            }
        }
    }
}
