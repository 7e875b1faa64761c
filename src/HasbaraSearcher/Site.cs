/*
 * Describes a site to scan and loads the list of sites from Sites.txt. Site is a plain record of
 * public fields, which XmlSerializer writes out with every Link. Sites reads the file line by line
 * at construction and keeps each line that yields a Site in ToVisit, in file order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace HasbaraSearcher
{
    [Serializable]
    public class Site
    {
        /// <summary>
        /// Base for the page address and for resolving relative hrefs; ending it with "/" means
        /// Path.Combine adds no separator of its own.
        /// </summary>
        public string Url = string.Empty;
        public string Uri = string.Empty;
        public string Name = string.Empty;
        public string Pais = string.Empty;




    }

    class Sites
    {
        public List<Site> ToVisit { get; private set; } = new List<Site>();

        public Sites()
        {
            using (StreamReader sr = new StreamReader("Sites.txt"))
            {

                // Each line must be Url,Uri,Name,Pais; a blank line or one with fewer fields is
                // skipped.
                while (!sr.EndOfStream)
                {
                    string row = sr.ReadLine();
                    var split = row?.Split(',');
                    if (split.Length < 4)
                        continue;

                    ToVisit.Add(new Site
                    {
                        Url = split[0],
                        Uri = split[1],
                        Name = split[2],
                        Pais = split[3]
                    });


                }
            }


        }


    }
}
