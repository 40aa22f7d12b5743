/*
 * Checks BuildInfo.Load against small workbooks written with ClosedXML. Each test lays out a
 * header and data rows, loads the file, and asserts the load result and the error list. Most tests
 * also check the table of contents tree and the id and translation lists. The header puts the
 * category path and type in A and B, operating-system id columns in C to F, then title, mouse-over
 * text and keywords.
 */
using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Xunit;

namespace IXVEVO.Doc.Tests
{
    public class BuildInfoTests
    {
        private static readonly object[] Header = { "Category", "Type", "XP", "Win7", "", "", "Title", "Mouse_Over", "Keywords" };

        /// <summary>
        /// Writes a "User Guides" sheet with a header row and the given rows over A to I, and the
        /// sheet-scoped names BuildInfo (the table) and SelectedAudience (K1).
        /// </summary>
        private static FileInfo Workbook(object[] header, object[][] rows, bool named = true)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            using (XLWorkbook workbook = new XLWorkbook())
            {
                IXLWorksheet sheet = workbook.AddWorksheet("User Guides");
                object[][] table = new[] { header }.Concat(rows).ToArray();
                for (int r = 0; r < table.Length; r++)
                    for (int c = 0; c < table[r].Length; c++)
                        sheet.Cell(r + 1, c + 1).Value = XLCellValue.FromObject(table[r][c]);
                // K1 lies outside the nine-column BuildInfo range, so the audience reaches the
                // load only through the SelectedAudience name.
                sheet.Cell("K1").Value = "Commercial";
                if (named)
                {
                    sheet.DefinedNames.Add("BuildInfo", sheet.Range(1, 1, table.Length, 9));
                    sheet.DefinedNames.Add("SelectedAudience", sheet.Range("K1"));
                }
                workbook.SaveAs(path);
            }
            return new FileInfo(path);
        }

        [Fact]
        public void LoadReadsTheTableOfContentsAndLists()
        {
            BuildInfo info = new BuildInfo();
            bool loaded = info.Load(Workbook(Header, new[] {
                new object[] { "Guides", "Category", "100", "100", "", "", "Setup", "Setup guides", "" },
                new object[] { "Guides/Setup", "Xml", 123456, "shared", "", "", "Printer Guide", "Printer help", "printer" },
                new object[] { "Guides/Setup", "Pdf", "p654321", "654321", "", "", "Quick Start", "Start here", "start,quick" },
            }));

            Assert.True(loaded);
            Assert.Empty(info.Errors);
            // The row whose category is the bare root "Guides" becomes the single top node, and
            // the Guides/Setup rows become its children in sheet order.
            DocumentNode setup = Assert.Single(info.TableOfContents.Nodes);
            Assert.Equal("Setup", setup.Name);
            Assert.Equal(DocumentType.category, setup.Type);
            Assert.Equal(new[] { "Printer Guide", "Quick Start" }, setup.Nodes.Select(n => n.Name));
            DocumentNode guide = setup.Nodes[0];
            Assert.Equal(DocumentType.cheetah, guide.Type);
            Assert.Equal("Guides/Setup", guide.Category);
            // The Win7 cell "shared" reuses the XP id, so both OS entries carry 123456, and the
            // numeric cell comes back as the text "123456".
            Assert.Equal(new[] { "123456", "123456" }, guide.DocIDs.Select(id => id.DocID));
            Assert.Equal(new[] { Helper.enumOS.XP, Helper.enumOS.Win7 }, guide.DocIDs.Select(id => id.OS).ToArray());
            Assert.All(guide.DocIDs, id => Assert.Equal(Helper.enumAudience.Commercial, id.Audience));
            Assert.Equal(DocumentType.pdf, setup.Nodes[1].Type);
            Assert.Equal(new[] { "123456" }, info.CheetahEntries);
            Assert.Equal(new[] { "654321" }, info.PdfEntries);
            // The expected order has the category row giving mouse-over then title, the Pdf row
            // giving mouse-over, each comma-separated keyword, then title, and the Xml row giving
            // nothing.
            Assert.Equal(new[] { "Setup guides", "Setup", "Start here", "start", "quick", "Quick Start" }, info.TranslationStrings);
        }

        [Fact]
        public void WorkbookWithoutTheBuildInfoNameThrows()
        {
            // Assert.Throws matches the exact type, so the load must raise a plain Exception here,
            // not a derived one.
            Exception e = Assert.Throws<Exception>(() => new BuildInfo().Load(Workbook(Header, new object[0][], false)));
            Assert.Contains("invalid format", e.Message);
        }

        [Fact]
        public void RepeatedOSHeaderFailsTheLoad()
        {
            // OS headers are matched without regard to case, so the repeat is the single error and
            // Load returns false.
            object[] header = { "Category", "Type", "XP", "xp", "", "", "Title", "Mouse_Over", "Keywords" };
            BuildInfo info = new BuildInfo();

            Assert.False(info.Load(Workbook(header, new object[0][])));
            Assert.Contains("already used", Assert.Single(info.Errors));
        }

        [Fact]
        public void IdsThatDoNotShareAlikeFailTheRow()
        {
            object[] header = { "Category", "Type", "XP", "Vista", "Win7", "", "Title", "Mouse_Over", "Keywords" };
            BuildInfo info = new BuildInfo();

            // Row 2 is the sheet row under the header. "shared" sits between two different ids,
            // 111 and 222, so the row's entry is unreadable and Load returns false.
            Assert.False(info.Load(Workbook(header, new[] {
                new object[] { "Guides", "Xml", "111", "shared", "222", "", "Guide", "Help", "" },
            })));
            Assert.Equal(new[] { "Could not read 'Entry' column for row 2" }, info.Errors);
        }

        [Fact]
        public void MissingMouseOverIsRecordedAndTheRowsStillLoad()
        {
            BuildInfo info = new BuildInfo();

            Assert.True(info.Load(Workbook(Header, new[] {
                new object[] { "Guides", "Category", "100", "100", "", "", "Setup", null, "" },
                new object[] { "Guides/Setup", "Pdf", "654321", "654321", "", "", "Quick Start", null, "start" },
            })));
            // A blank Mouse_Over only adds an error naming the title; Load still returns true and
            // the Pdf row still lands under Setup.
            Assert.Equal(new[] { "Mouse_Over is missing: Setup", "Mouse_Over is missing: Quick Start" }, info.Errors);
            Assert.Equal("Quick Start", Assert.Single(Assert.Single(info.TableOfContents.Nodes).Nodes).Name);
        }
    }
}
