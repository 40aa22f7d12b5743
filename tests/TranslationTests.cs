/*
 * Tests exercise a translation system in which a Translator looks up strings and can record
 * English keys to write language files, and TranslationXML builds a translations folder from those
 * files. The two helpers write and read TranslationPair arrays as XML through one shared
 * serializer, so tests can craft input files and inspect output files. Each test works in a fresh
 * folder from Guide.NewTempFolder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Xunit;

namespace IXVEVO.Doc.Tests
{
    public class TranslationTests
    {
        /// <summary>
        /// Shared by WritePairs and ReadPairs so both use the same XML shape.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(TranslationPair[]));

        /// <summary>
        /// Writes a language file as the library does, from English and translation in turn.
        /// </summary>
        private static void WritePairs(string file, params string[] texts)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Texts are taken in twos, so an odd trailing text is dropped; ("A", "a-sk") gives one
            // pair and no texts give an empty array.
            TranslationPair[] pairs = Enumerable.Range(0, texts.Length / 2)
                .Select(i => new TranslationPair { English = texts[2 * i], Translation = texts[2 * i + 1] }).ToArray();
            // Overwrites any existing file rather than appending, in UTF-16.
            using (StreamWriter writer = new StreamWriter(file, false, Encoding.Unicode))
                Serializer.Serialize(writer, pairs);
        }

        private static TranslationPair[] ReadPairs(string file)
        {
            // StreamReader detects the byte order mark, so files written in UTF-16 by WritePairs
            // read back correctly.
            using (StreamReader reader = new StreamReader(file))
                return (TranslationPair[])Serializer.Deserialize(reader);
        }

        [Fact]
        public void RecordedStringsBecomeTheDocumentsTranslationFiles()
        {
            string languages = Guide.NewTempFolder();
            Translator recorder = new Translator(new DirectoryInfo(languages), SupportedLcid.english);
            recorder.IsRecording = true;
            // While recording, a lookup returns the key marked with "* " rather than a
            // translation.
            Assert.Equal("* Setup", recorder["Setup"]);
            Assert.Equal("* Quick Start", recorder["Quick Start"]);
            recorder.WriteEnglishFile();
            recorder.CreateAllLanguageFileFromEnglish();
            // A second run is expected to throw IOException.
            Assert.Throws<IOException>(() => recorder.CreateAllLanguageFileFromEnglish());
            // Each generated language file holds a placeholder text as every translation.
            Assert.Equal("Put translation here.", ReadPairs(Path.Combine(languages, "german.xml"))[0].Translation);
            // French gets real translations and German is removed, so Create meets one usable file
            // and one missing file.
            WritePairs(Path.Combine(languages, "french.xml"), "Quick Start", "Démarrage", "Setup", "Installation");
            File.Delete(Path.Combine(languages, "german.xml"));

            string root = Guide.NewTempFolder();
            string[] errors;
            new TranslationXML().Create(languages, Path.Combine(root, "translations1"), new[] { "Setup", "Missing", "Quick Start" }, out errors);

            // The expected message uses a backslash before the file name.
            Assert.Contains("Translation file not found: " + languages + "\\german.xml", errors);
            // The absent key "Missing" is expected as one error per language, one fewer than the
            // SupportedLanguages count.
            Assert.Equal(new SupportedLanguages().Count - 1, errors.Count(e => e == "Missing\t\n"));
            Assert.Contains("Translation strings not found for French:", errors);
            // Create wrote translations1 under root, which this translator reads.
            Translator translator = new Translator(new DirectoryInfo(root), SupportedLcid.french);
            Assert.Equal(SupportedLcid.french, translator.PrimaryLanguage);
            Assert.Equal("Installation", translator["Setup"]);
            Assert.Equal("Démarrage", translator["Quick Start"]);
        }

        [Fact]
        public void LookupTakesPrimaryThenSecondaryThenEnglish()
        {
            string root = Guide.NewTempFolder();
            WritePairs(Path.Combine(root, "translations1", "slovak.xml"), "A", "a-sk");
            WritePairs(Path.Combine(root, "translations1", "czech.xml"), "A", "a-cz", "B", "b-cz");
            WritePairs(Path.Combine(root, "translations1", "chinese_traditional.xml"), "A", "a-tw");

            Translator slovak = new Translator(new DirectoryInfo(root), SupportedLcid.slovak);
            // Czech is taken as the secondary language for Slovak.
            Assert.Equal(SupportedLcid.czech, slovak.SecondaryLanguage);
            // "A" comes from slovak.xml, "B" only exists in czech.xml, and "C" exists nowhere so
            // the key itself is returned.
            Assert.Equal(new[] { "a-sk", "b-cz", "C" }, new[] { slovak["A"], slovak["B"], slovak["C"] });
            // Hong Kong lookups are expected to read chinese_traditional.xml.
            Assert.Equal("a-tw", new Translator(new DirectoryInfo(root), SupportedLcid.chinese_hong_kong)["A"]);
            Translator german = new Translator(new DirectoryInfo(root), SupportedLcid.german);
            // With no german.xml, the primary language is expected to fall back to English, so
            // lookups return the key.
            Assert.Equal(SupportedLcid.english, german.PrimaryLanguage);
            Assert.Equal("A", german["A"]);
        }

        [Fact]
        public void FirstTranslationsFolderWinsForEveryKey()
        {
            string root = Guide.NewTempFolder();
            foreach (string folder in new[] { "translations1", "translations2" })
            {
                WritePairs(Path.Combine(root, folder, "french.xml"), "A", folder + " a", "Z", folder + " z");
                WritePairs(Path.Combine(root, folder, "czech.xml"), "A", folder + " a", "Z", folder + " z");
            }
            WritePairs(Path.Combine(root, "translations1", "slovak.xml"), "Q", "q");
            // Expected values use whichever folder GetDirectories lists first.
            string first = new DirectoryInfo(root).GetDirectories("translations*")[0].Name;

            Translator french = new Translator(new DirectoryInfo(root), SupportedLcid.french);
            Translator slovak = new Translator(new DirectoryInfo(root), SupportedLcid.slovak);

            Assert.Equal(new[] { first + " a", first + " z" }, new[] { french["A"], french["Z"] });
            // Slovak has no "A" or "Z", so both come from the Czech file in that same first
            // folder.
            Assert.Equal(new[] { first + " a", first + " z" }, new[] { slovak["A"], slovak["Z"] });
        }

        [Fact]
        public void GoWritesTheStringsSortedOnceEach()
        {
            string folder = Guide.NewTempFolder();
            WritePairs(Path.Combine(folder, "from.xml"), "b's", "b-fr", "a", "a-fr", "c", "c-fr");
            string error = "";

            // The key "b's" is asked for twice and "missing" is not in the file.
            TranslationXML.Go("French", Path.Combine(folder, "from.xml"), Path.Combine(folder, "to.xml"), new[] { "b's", "a", "missing", "b's" }, ref error);

            // Each key that is not found is added to error, followed by a tab and a newline.
            Assert.Equal("missing\t\n", error);
            TranslationPair[] pairs = ReadPairs(Path.Combine(folder, "to.xml"));
            // Output is sorted by English text and lists the duplicate key once.
            Assert.Equal(new[] { "a", "b's" }, pairs.Select(p => p.English));
            Assert.Equal(new[] { "a-fr", "b-fr" }, pairs.Select(p => p.Translation));

            // No texts give a file with an empty array.
            WritePairs(Path.Combine(folder, "empty.xml"));
            error = "";
            TranslationXML.Go("French", Path.Combine(folder, "empty.xml"), Path.Combine(folder, "to.xml"), new[] { "a" }, ref error);
            Assert.Equal("a\t\n", error);
            // The output file is still written, with no pairs.
            Assert.Empty(ReadPairs(Path.Combine(folder, "to.xml")));
        }
    }
}
