/*
 * Exercises DocViewerTableOfContents on trees built in code. The tests cover inserting by category
 * path, saving and reloading XML, and finding nodes by id. They also cover building the tree with
 * translations and a guide folder, converting to Windows Forms TreeNodes, and picking a document
 * id for this machine. Node stamps every id with this machine's OS and brand so system-filtered
 * lookups match, and Shape prints a tree as nested text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace IXVEVO.Doc.Tests
{
    public class DocViewerTableOfContentsTests
    {
        private static DocumentNode Node(string category, string name, DocumentType type, params string[] ids)
        {
            DocumentNode node = new DocumentNode();
            node.Category = category;
            node.Name = name;
            node.Type = type;
            foreach (string id in ids)
                node.DocIDs.Add(new DocumentID { OS = Helper.GetOS(), Branding = Helper.GetSystemBrand(), DocID = id });
            return node;
        }

        /// <summary>
        /// The tree as text, for example "Setup(Printers(Guide))".
        /// </summary>
        private static string Shape(System.Collections.Generic.List<DocumentNode> nodes)
        {
            return string.Join(",", nodes.Select(n => n.Name + (n.Nodes.Count > 0 ? "(" + Shape(n.Nodes) + ")" : "")));
        }

        private static string Saved(params DocumentNode[] nodes)
        {
            DocViewerTableOfContents toc = new DocViewerTableOfContents();
            foreach (DocumentNode node in nodes)
                toc.Insert(node);
            string file = Path.Combine(Guide.NewTempFolder(), "toc.xml");
            toc.Save(file);
            return file;
        }

        [Fact]
        public void InsertBuildsTheCategoryPath()
        {
            DocViewerTableOfContents toc = new DocViewerTableOfContents();
            // The first path segment, Guides, is the root and gets no node; the missing Setup and
            // Printers are created as category nodes whose Category is their parent's path.
            toc.Insert(Node("Guides/Setup/Printers", "Guide", DocumentType.cheetah, "1"));
            // Inserting into an existing path reuses that node, so Scanner lands beside Printers
            // under the same Setup.
            toc.Insert(Node("Guides/Setup", "Scanner", DocumentType.pdf, "2"));

            Assert.Equal("Setup(Printers(Guide),Scanner)", Shape(toc.Nodes));
            DocumentNode printers = toc.Nodes[0].Nodes[0];
            Assert.Equal(DocumentType.category, printers.Type);
            Assert.Equal("Guides/Setup", printers.Category);
            Assert.Equal("Guides", toc.Nodes[0].Category);
        }

        [Fact]
        public void SaveThenLoadKeepsTheTreeAndASecondLoadMerges()
        {
            DocViewerTableOfContents toc = new DocViewerTableOfContents();
            toc.Load(Saved(Node("Guides/Setup/Printers", "Guide", DocumentType.cheetah, "1")));

            Assert.Equal("Setup(Printers(Guide))", Shape(toc.Nodes));
            Assert.Equal("1", toc.Nodes[0].Nodes[0].Nodes[0].DocIDs[0].DocID);

            // A second Load merges rather than replaces. The saved Setup joins the existing one,
            // Scanners follows Printers, and Other becomes a new top node.
            toc.Load(Saved(Node("Guides/Setup/Scanners", "Scan", DocumentType.pdf, "2"), Node("Guides/Other", "Misc", DocumentType.pdf, "3")));
            Assert.Equal("Setup(Printers(Guide),Scanners(Scan)),Other(Misc)", Shape(toc.Nodes));
        }

        [Fact]
        public void IndexerFindsANodeByIdDeepInTheTree()
        {
            DocViewerTableOfContents toc = new DocViewerTableOfContents();
            toc.Insert(Node("Guides/Setup", "Near", DocumentType.pdf, "1"));
            // Every level and every id of a node is searched, so 8, the second id of a node four
            // levels down, is found; an unknown id gives null.
            toc.Insert(Node("Guides/Setup/Printers/Laser", "Deep", DocumentType.cheetah, "7", "8"));

            Assert.Equal("Near", toc["1"].Name);
            Assert.Equal("Deep", toc["8"].Name);
            Assert.Null(toc["9"]);
        }

        [Fact]
        public void BuildTOCTranslatesAndAddsTheGuidesHelpTreeAndIndex()
        {
            // A random seven-digit id names the guide folder "<id>-test" in the current directory,
            // where BuildTOC finds the Printer node's guide; the finally block removes it even if
            // the build throws.
            string id = new Random().Next(1000000, 9999999).ToString();
            string guide = Path.Combine(Helper.GetCurrentDirectory(), id + "-test");
            string translations = Guide.NewTempFolder();
            Guide.NewFolder(translations, "translations1");
            // Written as UTF-16 so the bytes match the encoding the XML declaration names.
            File.WriteAllText(Path.Combine(translations, "translations1", "french.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-16\"?><ArrayOfTranslationPair>" +
                "<TranslationPair><English>Setup</English><Translation>Installation</Translation></TranslationPair>" +
                "<TranslationPair><English>Quick Start</English><Translation>Démarrage</Translation></TranslationPair>" +
                "</ArrayOfTranslationPair>", Encoding.Unicode);
            DocumentNode setup = Node("Guides", "Setup", DocumentType.category);
            setup.Description = "Setup guides";
            DocumentNode start = Node("Guides/Setup", "Quick Start", DocumentType.pdf, "654321");
            start.Description = "Start here";
            start.Keywords = "Start,Quick";
            DocViewerTableOfContents toc = new DocViewerTableOfContents(new Translator(new DirectoryInfo(translations), SupportedLcid.french));
            toc.Insert(setup);
            toc.Insert(Node("Guides/Setup", "Printer", DocumentType.cheetah, id));
            toc.Insert(start);
            try
            {
                Guide.Write(Path.Combine(guide, "en_ww"));
                toc.BuildTOC();
            }
            finally
            {
                Directory.Delete(guide, true);
            }

            // Setup and Quick Start take their French pairs. The Printer node is replaced by the
            // guide's own tree, whose names have no pairs and stay in English.
            Assert.Equal("Installation(Printer & Scanner Guide(Installing & setup(Cables),Printing),Démarrage)", Shape(toc.Nodes));
            Assert.Equal("Setup guides", toc.Nodes[0].Description);
            // The guide's index is read under its folder id, while the Pdf node's keywords are
            // added with its DocID and its category path as the file, and are found in lower case.
            Assert.Equal(new[] { id + ":install.html", id + ":print.html" }, Guide.Found(toc.CheetaIndexes.Search("printer")));
            Assert.Equal(new[] { id + ":print.html" }, Guide.Found(toc.CheetaIndexes.Search("paper printer")));
            Assert.Equal(new[] { "654321:Guides/Setup" }, Guide.Found(toc.CheetaIndexes.Search("quick")));
        }

        [Fact]
        public void ToTreeNodeArrayGivesTextChildrenTagAndTooltip()
        {
            DocumentNode setup = Node("Guides", "Setup &amp; use", DocumentType.category);
            setup.Description = "";
            DocumentNode guide = Node("Guides/Setup", "Guide", DocumentType.pdf, "1");
            guide.Description = "Read me";
            setup.Nodes.Add(guide);

            TreeNode node = Assert.Single(new DocViewerTableOfContents(new[] { setup }.ToList()).ToTreeNodeArray());

            // The &amp; in the name is decoded in the text, and an empty Description leaves the
            // name as the tooltip, while a filled one is used as it is.
            Assert.Equal("Setup & use", node.Text);
            Assert.Equal("Setup & use", node.ToolTipText);
            Assert.Same(setup, node.Tag);
            TreeNode child = node.Nodes.Cast<TreeNode>().Single();
            Assert.Equal("Read me", child.ToolTipText);
            Assert.Same(guide, child.Tag);
        }

        [Fact]
        public void NodeDocIDMatchesThisMachinesOSOrBrand()
        {
            Helper.enumOS os = Helper.GetOS();
            Helper.enumBrand brand = Helper.GetSystemBrand();
            Helper.enumOS otherOS = os == Helper.enumOS.XP ? Helper.enumOS.Vista : Helper.enumOS.XP;
            Helper.enumBrand otherBrand = brand == Helper.enumBrand.HP ? Helper.enumBrand.Compaq : Helper.enumBrand.HP;
            DocViewerTableOfContents toc = new DocViewerTableOfContents();
            DocumentNode node = new DocumentNode();
            node.DocIDs.Add(new DocumentID { OS = otherOS, Branding = otherBrand, DocID = "other" });
            node.DocIDs.Add(new DocumentID { OS = os, DocID = "os" });

            // otherOS and otherBrand are chosen to differ from this machine's, so the first entry
            // matches nothing and the second matches on OS alone.
            Assert.Equal("os", toc.GetNodeDocIDForCurrentSystem(node));
            node.DocIDs.Insert(1, new DocumentID { OS = otherOS, Branding = brand, DocID = "brand" });
            // With a brand match placed ahead of the OS match, the brand entry is returned.
            Assert.Equal("brand", toc.GetNodeDocIDForCurrentSystem(node));
            node.DocIDs.RemoveRange(1, 2);
            // With only the non-matching entry left, the result is the empty string, not null.
            Assert.Equal("", toc.GetNodeDocIDForCurrentSystem(node));
        }
    }
}
