/*
 * Covers small helpers: TransferConnection copying between two folders, HpLanguage's folder suffix
 * and two-character code per language, Helper's entity decoding, and reading a page's charset.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace IXVEVO.Doc.Tests
{
    public class FileAndLanguageTests
    {
        [Fact]
        public void TransferConnectionCopiesTopLevelFilesOverwriting()
        {
            string source = Guide.NewTempFolder();
            string target = Guide.NewTempFolder();
            File.WriteAllText(Path.Combine(source, "a.txt"), "new");
            File.WriteAllText(Path.Combine(source, "b.html"), "b");
            File.WriteAllText(Path.Combine(Guide.NewFolder(source, "sub"), "c.txt"), "c");
            File.WriteAllText(Path.Combine(target, "a.txt"), "old");
            TransferConnection connection = new TransferConnection(source, target);

            // Only top-level files matching the pattern are copied, replacing a.txt's old text;
            // b.html and the sub folder stay behind.
            connection.CopyAll("*.txt");
            Assert.Equal("new", File.ReadAllText(Path.Combine(target, "a.txt")));
            Assert.Equal(new[] { "a.txt" }, Directory.GetFileSystemEntries(target).Select(Path.GetFileName));
            // Without a pattern every top-level file is copied, but still not the sub folder.
            connection.CopyAll();
            Assert.Equal(new[] { "a.txt", "b.html" }, Directory.GetFileSystemEntries(target).Select(Path.GetFileName).OrderBy(f => f));
            File.WriteAllText(Path.Combine(source, "b.html"), "b2");
            connection.Copy("b.html");
            Assert.Equal("b2", File.ReadAllText(Path.Combine(target, "b.html")));
        }

        [Fact]
        public void CheetahExtensionAndCodeNameEachLanguage()
        {
            SupportedLcid[] languages = { SupportedLcid.german, SupportedLcid.norwegian, SupportedLcid.brazilian, SupportedLcid.portuguese,
                SupportedLcid.chinese_simplified, SupportedLcid.chinese_traditional, SupportedLcid.chinese_hong_kong, SupportedLcid.cambodian };

            // Brazilian and Portuguese differ only in the suffix's second part, and Hong Kong
            // shares Traditional Chinese's suffix and code.
            Assert.Equal(new[] { "de_ww", "no_ww", "pt_ww", "pt_pt", "zh_cn", "zh_tw", "zh_tw", "km_ww" }, languages.Select(HpLanguage.CheetahExtension));
            Assert.Equal(new[] { "04", "09", "20", "13", "AA", "AB", "AB", "FG" }, languages.Select(HpLanguage.Code));
            Assert.Equal("00", HpLanguage.Code(SupportedLcid.english));
        }

        [Fact]
        public void ReplaceEscapeCodesDecodesEntities()
        {
            // Named and numeric entities both decode; the non-breaking hyphen &#8209; becomes a
            // plain hyphen, and both no-break space forms become a plain space.
            Assert.Equal("a & b 'c' \"d\" e-f g h", Helper.ReplaceEscapeCodes("a &amp; b &apos;c&apos; &quot;d&#34; e&#8209;f&nbsp;g&#160;h"));
        }

        [Fact]
        public void GetEncodingReadsTheFilesCharset()
        {
            string file = Path.Combine(Guide.NewTempFolder(), "pagelist.htm");
            File.WriteAllText(file, "<html>\n<meta content=\"text/html; charset=iso-8859-1\">\n");
            Assert.Equal(Encoding.GetEncoding("iso-8859-1"), Helper.GetEncoding(file));

            File.WriteAllText(file, "<html>\n");
            // When the file names no charset, reading fails with an ArgumentException or a type
            // derived from it.
            Assert.ThrowsAny<ArgumentException>(() => Helper.GetEncoding(file));
        }
    }
}
