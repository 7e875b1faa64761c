/*
 * Root object of the XML report: a creation time and the flat list of all reported links, each
 * link carrying its own Site.
 */
using HasbaraSearcher;
using System;
using System.Collections.Generic;

namespace HasbaraSearcher4_8
{
   public class ReportXML
    {
        public DateTime DateTime { get; set; }
        public List<Link> Links { get; set; }

        public ReportXML()
        {
            DateTime = DateTime.Now;
        }
    }
}
