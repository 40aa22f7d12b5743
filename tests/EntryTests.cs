/*
 * Checks how Entry finds a guide's files for an id under a source folder. The cases are the newest
 * versioned folder, the language subfolder with its fallbacks, one PDF for a language, and the
 * list of every language's PDF. Touch and Guide create the empty files and folders each test
 * needs.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace IXVEVO.Doc.Tests
{
    public class EntryTests
    {
        private static string Touch(string folder, string name)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "");
            return path;
        }

        [Fact]
        public void DirTakesTheHighestFolderOfTheId()
        {
            string source = Guide.NewTempFolder();
            Guide.NewFolder(source, "123456-0100");
            string newest = Guide.NewFolder(source, "123456-0200");

            // Of the folders named id-version the higher name wins, 0200 over 0100; an id with no
            // folder gives the empty string.
            Assert.Equal(newest, new Entry("123456", source).Dir);
            Assert.Equal("", new Entry("654321", source).Dir);
        }

        [Fact]
        public void LangDirPrefersPrimaryThenSecondaryThenEnglish()
        {
            string dir = Guide.NewFolder(Guide.NewTempFolder(), "123456-0100");
            Entry entry = new Entry("123456", Path.GetDirectoryName(dir), SupportedLcid.german, SupportedLcid.french);

            // Folders are added one at a time so each step shows the fallback order: English
            // alone, then the secondary French, then the primary German.
            string english = Guide.NewFolder(dir, "en_ww");
            Assert.Equal(english, entry.LangDir);
            string french = Guide.NewFolder(dir, "fr_ww");
            Assert.Equal(french, entry.LangDir);
            string german = Guide.NewFolder(dir, "de_ww");
            Assert.Equal(german, entry.LangDir);
            Assert.Equal("", new Entry("654321", Path.GetDirectoryName(dir), SupportedLcid.german, SupportedLcid.french).LangDir);
        }

        [Fact]
        public void PdfTakesTheLanguagesHighestFileInTheSourceFolder()
        {
            string source = Guide.NewTempFolder();
            Touch(source, "123456-0401.pdf");
            string german = Touch(source, "123456-0402.pdf");
            string english = Touch(source, "123456-0001.pdf");

            // For German, 0402 beats 0401. With neither a Japanese nor a French file present, the
            // English 0001 is taken.
            Assert.Equal(german, new Entry("123456", source, SupportedLcid.german, SupportedLcid.french).PDF);
            Assert.Equal(english, new Entry("123456", source, SupportedLcid.japanese, SupportedLcid.french).PDF);
            Assert.Equal("", new Entry("654321", source, SupportedLcid.german, SupportedLcid.french).PDF);
        }

        [Fact]
        public void PdfsListsEveryLanguageOfASevenCharacterId()
        {
            string source = Guide.NewTempFolder();
            string german = Touch(source, "8602929-0401.pdf");
            string french = Touch(source, "8602929-0501.pdf");

            // The listing order is not asserted, so it is sorted before comparing; an unknown id
            // gives null, not an empty array.
            Assert.Equal(new[] { french, german }, new Entry("8602929", source).PDFS.OrderByDescending(f => f));
            Assert.Null(new Entry("8602930", source).PDFS);
        }
    }
}
