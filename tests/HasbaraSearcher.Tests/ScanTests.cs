/*
 * Runs the built program end to end as a separate dotnet process inside a temp folder holding
 * Sites.txt, Words.txt and BlackList.txt. It then checks the console summary and the generated
 * HTML and XML reports. Two sites point at a local PageServer and a third at a port with no
 * listener, to exercise the failure line.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using HasbaraSearcher4_8;
using Xunit;

namespace HasbaraSearcher.Tests
{
    public class ScanTests
    {
        [Fact]
        public void ScanReportsMatchingLinksPerSite()
        {
            using var server = new PageServer(new Dictionary<string, string>
            {
                ["/uno.html"] = "<html><body><a href=\"/\">Portada</a>" +
                    "<a href=\"/a.html\">Israel&iacute;es en Gaza</a>" +
                    "<p>Gaza hoy <a href=\"/b.html\"><img src=\"b.jpg\"></a></p>" +
                    "<a href=\"/c.html\">Publicidad de Israel</a>" +
                    "<a href=\"/d.html\">El clima</a></body></html>",
                ["/dos.html"] = "<html><body><a href=\"/e.html\">Ayuda a Gaza</a></body></html>"
            });
            // FreePort releases the port at once, so nothing answers at this address.
            var dead = "http://127.0.0.1:" + PageServer.FreePort();
            var folder = Directory.CreateTempSubdirectory().FullName;
            // Each Sites.txt line is Url, Uri, Name and Pais, separated by commas.
            File.WriteAllText(Path.Combine(folder, "Sites.txt"), server.Url + ",uno.html,Uno,AR\n" +
                server.Url + ",dos.html,Dos,UY\n" + dead + ",tres.html,Tres,CL\n");
            File.WriteAllText(Path.Combine(folder, "Words.txt"), "israel\r\ngaza\r\n");
            // The blacklist removes "Publicidad de Israel" even though it contains a keyword.
            File.WriteAllText(Path.Combine(folder, "BlackList.txt"), "publicidad\r\n");

            var output = Run(folder);

            // Only the links a, b and c hold a keyword, so the count 3 includes the blacklisted c,
            // which the reports leave out.
            Assert.Contains("Uno de AR (" + server.Url + ") - 3 links encontrados", output);
            Assert.Contains("Dos de UY (" + server.Url + ") - 1 links encontrados", output);
            // Note the double space before the dash in the failure line.
            Assert.Contains("Tres de CL (" + dead + ")  - El sitio no pudo ser escaneado", output);
            var html = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "Reports", "hasbara"), "Report*.htm").Single());
            // The test expects the xdg-open found first on the prepended stubs path to print its
            // argument, the report folder.
            Assert.Contains("xdg-open: " + Path.Combine(folder, "Reports", "hasbara"), output);
            Assert.Contains("<a href=\"" + server.Url + "/a.html\">israelies en gaza</a>", html);
            // The image link takes the paragraph text "gaza hoy " with its trailing space.
            Assert.Contains("<a href=\"" + server.Url + "/b.html\">gaza hoy </a>", html);
            Assert.Contains("<a href=\"" + server.Url + "/e.html\">ayuda a gaza</a>", html);
            Assert.DoesNotContain("publicidad", html);
            Assert.DoesNotContain("clima", html);
            Assert.EndsWith("</table></center></body></html>", html);
            using var xml = File.OpenRead(Directory.GetFiles(Path.Combine(folder, "XML", "hasbara"), "Report*.xml").Single());
            // The XML report lists links in site order with each link's Site filled in.
            var report = (ReportXML)new XmlSerializer(typeof(ReportXML)).Deserialize(xml);
            Assert.Equal(new[] { "Uno israelies en gaza", "Uno gaza hoy ", "Dos ayuda a gaza" },
                report.Links.Select(l => l.Site.Name + " " + l.Text));
            // Cleanup runs only when every assertion passes.
            Directory.Delete(folder, true);
        }

        private static string Run(string folder)
        {
            var root = AppContext.BaseDirectory;
            // Walks up from the test output directory until an ancestor holds a "stubs" directory.
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root);
            var start = new ProcessStartInfo("dotnet", typeof(Site).Assembly.Location)
            {
                WorkingDirectory = folder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            // ":" is the Unix PATH separator, so the stubs directory is searched before the real
            // tools.
            start.Environment["PATH"] = Path.Combine(root, "stubs") + ":" + start.Environment["PATH"];
            using var process = Process.Start(start);
            // Standard input is closed at once, so any read the program makes gets end of stream
            // instead of waiting.
            process.StandardInput.Close();
            // Output is read to the end before WaitForExit, so a full output pipe cannot block the
            // child while the test waits.
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }
}
