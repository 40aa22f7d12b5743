/*
 * Parses HTML Help contents (.hhc) and index (.hhk) files written by Guide into
 * CheetahTableOfContents and CheetahIndex. The tests then check the node tree, word searches,
 * merging, adding phrases and the rejection of an unknown param.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace IXVEVO.Doc.Tests
{
    public class CheetahTests
    {
        private static CheetahIndex IndexOf(string text, string id)
        {
            string file = Path.Combine(Guide.NewTempFolder(), "htmlix.hhk");
            File.WriteAllText(file, text);
            return CheetahIndex.GetCheetahIndex(file, id);
        }

        [Fact]
        public void TableOfContentsReadsTheTitleAndNestedLevels()
        {
            string langDir = Path.Combine(Guide.NewTempFolder(), "en_ww");
            Guide.Write(langDir);

            DocumentNode top = new CheetahTableOfContents("42", Path.Combine(langDir, "htmltoc.hhc")).Node;

            // The top name comes from the heading of userguide.html, with &amp; decoded, not from
            // the contents file's "Printer Guide".
            Assert.Equal("Printer & Scanner Guide", top.Name);
            Assert.Equal(new[] { "Installing & setup", "Printing" }, top.Nodes.Select(n => n.Name));
            // Child nodes carry the page file as their id and the guide id as their category.
            Assert.Equal("install.html", top.Nodes[0].DocIDs[0].DocID);
            Assert.Equal("42", top.Nodes[0].Category);
            Assert.Equal("Cables", Assert.Single(top.Nodes[0].Nodes).Name);
            Assert.Empty(top.Nodes[1].Nodes);
        }

        [Fact]
        public void IndexFindsOneWordOrAllOfSeveral()
        {
            CheetahIndex index = IndexOf(Guide.Index, "42");

            // Words match without case or parentheses, so "printer" hits both "Printer setup" and
            // "Paper (printer)". Several words keep only references that hold all of them, and no
            // match gives null rather than an empty array.
            Assert.Equal(new[] { "42:install.html", "42:print.html" }, Guide.Found(index.Search("printer")));
            Assert.Equal(new[] { "42:print.html" }, Guide.Found(index.Search("paper printer")));
            Assert.Null(index.Search("paper setup x"));
            Assert.Null(index.Search("toner"));
            Assert.Equal(new[] { "42:print.html" }, Guide.Found(index["paper"]));
        }

        [Fact]
        public void MergeAppendsTheOtherIndex()
        {
            CheetahIndex index = IndexOf(Guide.Index, "42");
            // The copy with Paper renamed to Toner, under id 43, is appended, so its references
            // follow those of 42.
            CheetahIndex.Merge(index, IndexOf(Guide.Index.Replace("Paper", "Toner"), "43"));

            Assert.Equal(new[] { "42:install.html", "42:print.html", "43:install.html", "43:print.html" }, Guide.Found(index.Search("printer")));
            Assert.Equal(new[] { "43:print.html" }, Guide.Found(index.Search("toner")));
        }

        [Fact]
        public void AddGivesEachNewWordItsOwnList()
        {
            CheetahIndex index = IndexOf(Guide.Index, "42");
            KeyReference a = new KeyReference { File = "a", ID = "1" };
            KeyReference b = new KeyReference { File = "b", ID = "2" };

            // The phrase is split into words, each indexed to a; the later "quick" appends b to
            // that word's list without touching "start".
            CheetahIndex.Add(index, "quick start", a);
            CheetahIndex.Add(index, "quick", b);

            Assert.Equal(new[] { "1:a" }, Guide.Found(index.Search("start")));
            Assert.Equal(new[] { "1:a", "2:b" }, Guide.Found(index.Search("quick")));
        }

        [Fact]
        public void UnexpectedParamThrows()
        {
            string file = Path.Combine(Guide.NewTempFolder(), "htmlix.hhk");
            File.WriteAllText(file, Guide.Index.Replace("\"Local\"", "\"Target\""));
            Exception e = Assert.Throws<Exception>(() => CheetahIndex.GetCheetahIndex(file, "42"));
            Assert.Contains("Unexpected attribute", e.Message);
            // Opening with FileShare.None would fail if the parser had left the file open after
            // throwing.
            File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }
    }
}
