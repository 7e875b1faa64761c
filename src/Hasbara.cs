/*
 * Scans a list of sites on a timer for links whose text contains search terms, then writes an HTML
 * report and an XML report of the results. Main loads the terms once, runs one scan right away and
 * runs another each time the timer fires. Each scan rereads Sites.txt, downloads each site's page
 * through PageDownloader and keeps the links that LinkFilter matches and BlackList does not ban,
 * grouped per Site. Reporter and DictionarySerializer then write that dictionary to timestamped
 * files in a folder named after the term set's key.
 */
using System;
using System.Collections.Generic;
using HasbaraSearcher;
using HasbaraSearcher4_8;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Timers;
using static System.Net.WebRequestMethods;

class Hasbara
{
    static System.Timers.Timer timer = new System.Timers.Timer();
    /// <summary>
    /// Keys are report folder names and values are term sets; each entry is scanned in turn and
    /// gets its own Reports and XML subfolder.
    /// </summary>
    static Dictionary<string, Words> _words = new Dictionary<string, Words>();

    static void Main()
    {
        
        // The terms file is read only here, so edits to Words.txt need a restart, while Sites.txt
        // is reread on every scan.
        _words.Add("hasbara", new HasbaraSearcher.Words("Words.txt"));


        //Delegate method
        timer.Interval = 3600000;//3600000 1 hora
        // AutoReset keeps its default of true, so Elapsed fires every hour on a thread-pool thread
        // until the process ends.
        timer.Elapsed += Timer_Elapsed;
        timer.Start();
        // This first scan runs on the main thread; without it nothing would be scanned during the
        // first hour.
        Scan();

        // Timer threads are background threads, so this blocking read is what keeps the process
        // alive, and pressing Enter ends it.
        Console.ReadLine();
    }

    private static void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        Scan();
    }

    private static void Scan()
    {
        foreach (var item in _words)
        {
            ScanSites(item.Value, item.Key);
        }
    }

    /// <summary>
    /// Failures are caught at two levels: the inner catch skips one site and goes on, while the
    /// outer catch covers reading Sites.txt and writing the reports, so a failed HTML report also
    /// skips the XML one.
    /// </summary>
    private static void ScanSites(Words words, string folderName)
    {
        try
        {
            var sites = new Sites();

            // A site gets a key only once one of its links passes the blacklist, so sites with no
            // matches are absent from both reports.
            var filteredLinks = new Dictionary<Site, List<Link>>();
            var filter = new LinkFilter(words);

            var color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine("Hasbara Searcher");
            Console.WriteLine("Desarrollado por Pablo Medina, todos los derechos reservados.");
            Console.WriteLine("De uso libre y gratuito. Se puede distribuir");
            Console.WriteLine("pablo.medina@mail.example");
            Console.ForegroundColor = color;

            foreach (var site in sites.ToVisit)
            {
                // A download or parse failure on one site prints its message and leaves that site
                // out of the dictionary.
                try
                {
                    Console.Write("Buscando en " + site.Name + " de " + site.Pais + " (" + site.Url + ") ");
                    var links = GetLinksFromSite(site);

                    var relevantLinks = filter.Filter(links);

                    AddLinksToListForReport(filteredLinks, site, relevantLinks);

                    Console.WriteLine(string.Format("- {0} links encontrados", relevantLinks.Count()));
                }
                catch (Exception e)
                {
                    Console.WriteLine(" - El sitio no pudo ser escaneado. Ex: " + e.Message);
                }
            }

            // The HTML report is written and opened before the XML one; both read the same
            // dictionary but take their timestamps separately.
            GenerateHtmReport(filteredLinks, folderName);
            GenerateXMLReport(filteredLinks, folderName);

        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
    }

    static void GenerateXMLReport(Dictionary<Site, List<Link>> filteredLinks, string folderName)
    {
        // CreateDirectory also creates the XML parent folder when it is missing; the path is
        // relative to the current directory.
        if (!Directory.Exists(Path.Combine("XML", folderName)))
            Directory.CreateDirectory(Path.Combine("XML", folderName));

        // The file name has one-second resolution, so two reports written within the same second
        // share a name and the later one replaces the earlier.
        DictionarySerializer
            .Serialize(Path.Combine("XML", folderName, string.Format("Report{0:yyyyMMddHHmmss}.xml", DateTime.Now)), filteredLinks);
        return;
    }

    private static void GenerateHtmReport(Dictionary<Site, List<Link>> filteredLinks, string folderName)
    {
        var report = new Reporter();
        var path = report.CreateReport(filteredLinks, folderName);

        // UseShellExecute has the OS open the .htm file with its default handler, so each scan
        // opens its report.
        Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        Console.WriteLine("El reporte fue generado en: " + Path.GetFileName(path));
    }

    /// <summary>
    /// Links arriving here were already lowercased and normalised by LinkFilter, so the blacklist
    /// is checked against that altered text.
    /// </summary>
    private static void AddLinksToListForReport(Dictionary<Site, List<Link>> filteredLinks, Site site, IEnumerable<Link> relevantLinks)
    {
        foreach (var link in relevantLinks)
        {
            // buscar en el blacklist de palabras
            if (!BlackList.Instance.IsBanned(link.Text))
            {
              
                // The key is added as soon as one link passes the blacklist, so a site whose only
                // surviving link points to its own root still appears, with an empty list.
                if (!filteredLinks.ContainsKey(site))
                {
                    filteredLinks.Add(site, new List<Link>());
                }
                // A link back to the site's root Url, in the form GetUrl builds it, is left out.
                if (link.Url != site.Url)
                    filteredLinks[site].Add(link);
            }
             

        }

    }



    /// <summary>
    /// DownloadPage must run before GetLinks, which throws if no document has been loaded.
    /// </summary>
    private static IEnumerable<Link> GetLinksFromSite(Site site)
    {

        var pageDownloader = new PageDownloader(site);
        pageDownloader.DownloadPage();

        return pageDownloader.GetLinks();
    }

    
}
