/*
 * Runs one workbook through the whole documentation pipeline from the console. BuildInfo.Load
 * parses the workbook, and its four result lists are printed. Its table of contents is saved as
 * toc.xml in the current directory. That file is then read back into a DocViewerTableOfContents,
 * built with a Translator over the same directory and printed as an indented tree. If a second
 * argument is given, it is searched for in the built keyword index.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace IXVEVO.Doc.Example
{
    /// <summary>
    /// Reads a taxonomy workbook, saves its table of contents, and shows it as a viewer would.
    /// Usage: Example.exe workbook.xlsx [search words]
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            BuildInfo info = new BuildInfo();
            // args[0] must be given; with no arguments this index throws IndexOutOfRangeException.
            info.Load(new FileInfo(args[0]));
            Print("Errors", info.Errors);
            Print("CheetahEntries", info.CheetahEntries);
            Print("PdfEntries", info.PdfEntries);
            Print("TranslationStrings", info.TranslationStrings);

            string tocFile = Path.Combine(Helper.GetCurrentDirectory(), "toc.xml");
            info.TableOfContents.Save(tocFile);

            Translator translator = new Translator(new DirectoryInfo(Helper.GetCurrentDirectory()));
            DocViewerTableOfContents toc = new DocViewerTableOfContents(translator);
            toc.Load(tocFile);
            toc.BuildTOC();
            Console.WriteLine("Tree:");
            PrintTree(toc, toc.ToTreeNodeArray(), "  ");

            if (args.Length > 1)
            {
                // CheetaIndexes may be null, and Search also gives null when no entry holds every
                // word; both cases fall to the empty array below, so only the heading prints.
                KeyReference[] found = toc.CheetaIndexes == null ? null : toc.CheetaIndexes.Search(args[1]);
                Console.WriteLine("Search '" + args[1] + "':");
                foreach (KeyReference reference in found ?? new KeyReference[0])
                    Console.WriteLine("  " + reference.ID + " " + reference.File);
            }
        }

        private static void Print(string title, string[] lines)
        {
            Console.WriteLine(title + ":");
            foreach (string line in lines)
                Console.WriteLine("  " + line);
        }

        private static void PrintTree(DocViewerTableOfContents toc, TreeNode[] nodes, string indent)
        {
            foreach (TreeNode node in nodes)
            {
                Console.WriteLine(indent + node.Text + " [" + toc.GetNodeDocIDForCurrentSystem((DocumentNode)node.Tag) + "]");
                PrintTree(toc, node.Nodes.Cast<TreeNode>().ToArray(), indent + "  ");
            }
        }
    }
}
