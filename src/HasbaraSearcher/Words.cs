/*
 * Loads search terms from a file, one per line, splitting on CRLF only. Lines are kept untrimmed
 * and blank lines are dropped, so LinkFilter uses each remaining line exactly as written.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace HasbaraSearcher
{
   public class Words
    {
        public List<string> ToSearch { get; private set; } = new List<string>();

        public Words(string file)
        {

           
            using (StreamReader sr = new StreamReader(file))
            {
                var content = sr.ReadToEnd();

                ToSearch.AddRange(content.Split(new String[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));

            }

        }



    }
}
