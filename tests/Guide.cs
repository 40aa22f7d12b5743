using System;
using System.IO;
using System.Linq;

// Mono 6.8 can crash when two test threads load System.Windows.Forms at once: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace IXVEVO.Doc.Tests
{
    /// <summary>
    /// Writes a guide's help files and makes folders for the tests.
    /// </summary>
    public static class Guide
    {
        private const string Head = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body>\n";

        private static string Item(string name, string local)
        {
            return "<li><object type=\"text/sitemap\"><param name=\"Name\" value=\"" + name + "\"><param name=\"Local\" value=\"" + local + "\"></object>\n";
        }

        /// <summary>
        /// The top entry, two chapters, and a section under the first.
        /// </summary>
        public static readonly string Toc = Head + "<ul>\n" + Item("Printer Guide", "userguide.html") + "<ul>\n" +
            Item("Installing &amp; setup", "install.html") + "<ul>\n" + Item("Cables", "cables.html") + "</ul>\n" +
            Item("Printing", "print.html") + "</ul>\n</ul>\n</body></html>\n";

        public static readonly string Index = Head + "<ul>\n" + Item("Printer setup", "install.html") +
            Item("Paper (printer)", "print.html") + "</ul>\n</body></html>\n";

        /// <summary>
        /// Keyword references as "id:file".
        /// </summary>
        public static string[] Found(KeyReference[] references)
        {
            return references.Select(r => r.ID + ":" + r.File).ToArray();
        }

        public static string NewFolder(string parent, string name)
        {
            return Directory.CreateDirectory(Path.Combine(parent, name)).FullName;
        }

        public static string NewTempFolder()
        {
            return NewFolder(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        }

        public static void Write(string langDir)
        {
            Directory.CreateDirectory(langDir);
            File.WriteAllText(Path.Combine(langDir, "htmltoc.hhc"), Toc);
            File.WriteAllText(Path.Combine(langDir, "htmlix.hhk"), Index);
            File.WriteAllText(Path.Combine(langDir, "userguide.html"),
                Head + "<h2 class=\"title\">Printer &amp; Scanner Guide<a name=\"top\"></a></h2>\n</body></html>\n");
        }
    }
}
