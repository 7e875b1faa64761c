/*
 * Builds the HTML report by appending fragments to one string and saves it under
 * Reports/<folderName>. CreateReport calls the builders in a fixed order that opens and closes the
 * page, the centred block and one table per site, and the tags nest correctly only in that order.
 * The time taken at construction is used both in the title and in the file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace HasbaraSearcher
{
    class Reporter
    {
        /// <summary>
        /// Set at construction, so calling CreateReport twice on one instance writes to the same
        /// file name; Init clears _html before each build.
        /// </summary>
        private DateTime _time;
        private string _html = string.Empty;

        public Reporter()
        {
            _time = DateTime.Now;
        }

        public string CreateReport(Dictionary<Site, List<Link>> links, string folderName)
        {
            Init();
            AddTitle();
            Center();




            foreach(var site in links)
            {
                AddSite(site.Key.Name + " de " +
                    site.Key.Pais + " (" + site.Key.Url + ")");

                // Each site's table has border 1 and 50% width; sites appear in the dictionary's
                // enumeration order.
                AddTable(1, 50);

                foreach(var link in site.Value)
                {
                    AddLink(link, 2);
                }

                CloseTable();
            }

            CloseCenter();
            Close();

            return Save(folderName);
        }

        private string Save(string folderName)
        {
            var pathRelative = Path.Combine("Reports", folderName);
            // Resolved against the current directory, so the returned path is a full path the
            // caller can open.
            var outputPath = Path.Combine(Environment.CurrentDirectory, pathRelative);

            if (!Directory.Exists(outputPath))
                Directory.CreateDirectory(outputPath);



            var file = Path.Combine(outputPath, string.Format("Report{0:yyyyMMddHHmmss}.htm",_time));

            File.WriteAllText(file,_html);

            return file;
        }

        private void Init()
        {
            _html = string.Format("<html><head><title>Reporte - {0:yyyy/MM/dd HH:mm:ss}</title></head><body>", _time);
        }
        private void AddTitle()=> _html += string.Format("<h1>Reporte - {0:yyyy/MM/dd HH:mm:ss}</h1><br/><br/>", _time);

        private void AddTable(int border = 0, int width= 50)=> _html+= string.Format("<table width=\"{0}%\" border={1} cellpadding=\"10\" cellspacing=\"0\">",width,border);

        private void AddSite(string site) => _html+="<h2>"+site+"</h2>";

        private void AddLink(Link link, int border = 0) => _html += string.Format("<tr border={0}><td><h2><a href=\"{1}\">{2}</a></h2></td></tr>", border, Encode(link.Url), Encode(link.Text));

        /// <summary>
        /// Decoding before encoding avoids double encoding: "&amp;amp;" decodes to "&amp;" and
        /// encodes back to "&amp;amp;", not "&amp;amp;amp;".
        /// </summary>
        private static string Encode(string value) => WebUtility.HtmlEncode(WebUtility.HtmlDecode(value ?? string.Empty));

        private void CloseTable() => _html += "</table>";

        private void Close() => _html += "</body></html>";

        private void Center() => _html += "<center>";

        private void CloseCenter() => _html += "</center>";

    }
}
