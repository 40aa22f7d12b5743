/*
 * Looks up translations of English strings for a chosen language, falling back to a second
 * language and then to the English text itself. Each language table is filled from
 * "<language>.xml" files, which are Unicode XML arrays of TranslationPair, found in every
 * "translations*" subfolder. Recording mode takes effect only while the primary language is
 * English, and it collects looked-up strings into the primary table. WriteEnglishFile saves that
 * table as english.xml, and CreateAllLanguageFileFromEnglish copies the file for each other
 * language. Setting a language property reloads its table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using System.Xml.Serialization;
using System.Globalization;

namespace IXVEVO.Doc
{
    /// <summary>
    /// XmlSerializer writes this through its public English and Translation properties; the private
    /// fields are not serialized directly.
    /// </summary>
    [Serializable]
    public struct TranslationPair
    {
        private string _english;

        public string English
        {
            get
            {
                return _english;
            }
            set
            {
                _english = value;
            }
        }

        private string _translation;

        public string Translation
        {
            get
            {
                return _translation;
            }
            set
            {
                _translation = value;
            }
        }

    }
    public sealed class Translator
    {
        #region constuctors
        /// <summary>
        /// main constructor
        /// </summary>
        /// <param name="translationDirectory">Contains the translations* folders</param>
        /// <param name="primaryLanguage">Desired language for localization</param>
        /// <param name="secondaryLanguage">Previous language in the revision or possibly update</param>
        public Translator(DirectoryInfo translationDirectory,
            SupportedLcid primaryLanguage,
            SupportedLcid secondaryLanguage)
        {
            // The tables must exist before the language properties are set, because both setters
            // clear their table first.
            _secondaryTable = new System.Collections.Generic.SortedDictionary<string, string>();
            _primaryTable = new System.Collections.Generic.SortedDictionary<string, string>();

            // Set before the languages because their setters search this directory.
            _translationDirectory = translationDirectory;
            PrimaryLanguage = primaryLanguage;
            SecondaryLanguage = secondaryLanguage;
            _isRecording = false;
        }

        /// <summary>
        /// uses the default secondary language for the primary language
        /// </summary>
        public Translator(DirectoryInfo translationDirectory,
            SupportedLcid primaryLanguage) :
            this(translationDirectory, primaryLanguage, DefaultSecondaryLanguage(primaryLanguage))
        {
        }

        /// <summary>
        /// uses the current UI language as the primary language
        /// </summary>
        public Translator(DirectoryInfo translationDirectory) :
            this(translationDirectory, CurrentLanguage())
        {

        }

        #endregion


        /// <summary>
        /// With an English primary language, the input comes back unchanged. In recording mode it
        /// is instead added to the primary table with the placeholder "Put translation here." and
        /// returned marked, so "Setup" gives "* Setup". Otherwise the primary table is tried, then
        /// the secondary, and the input is returned when neither has it. A null key makes the
        /// dictionary lookup throw.
        /// </summary>
        public string this[string english]
        {
            get
            {
                string retVal = "";
                //english is the absence of translation
                if (_primaryLanguage == SupportedLcid.english)
                {
                    if (IsRecording)
                    {
                        if (_primaryTable.ContainsKey(english) == false)
                        {
                            _primaryTable[english] = "Put translation here.";
                        }
                        retVal = "* " + english;
                    }
                    else
                    {
                        retVal = english;
                    }

                }
                else
                {
                    //look for primary translation
                    if (_primaryTable.TryGetValue(english, out retVal) ||
                        (_secondaryTable != null &&
                        _secondaryTable.TryGetValue(english, out retVal)))
                    {

                    }
                    else
                    {
                        retVal = english;
                    }
                }
                //and finalize
                return retVal;
            }
        }

        private SupportedLcid _primaryLanguage;

        private System.Collections.Generic.SortedDictionary<string, string> _primaryTable;

        /// <summary>
        /// Setting a language starts from English with an empty table. If no folder holds the file,
        /// the property stays english and lookups return their input. Hong Kong Chinese loads the
        /// traditional Chinese file, and reading the property afterwards gives chinese_traditional.
        /// </summary>
        public SupportedLcid PrimaryLanguage
        {
            get
            {
                return _primaryLanguage;
            }
            set
            {
                _primaryLanguage = SupportedLcid.english;
                _primaryTable.Clear();

                if (value != SupportedLcid.english)
                {
                    XmlSerializer ser = new XmlSerializer(typeof(TranslationPair[]));

                    //convert hong kong chinese to traditional chinese
                    if (value == SupportedLcid.chinese_hong_kong)
                    {
                        value = SupportedLcid.chinese_traditional;
                    }

                    //build file name for the selected language (fallback)
                    string fileName = (value).ToString() + ".xml";

                    //now look in all translation subdirectories
                    string pattern = "translations*";

                    //update flag
                    bool foundOne = false;

                    // Every translations* folder is read. A key loaded from an earlier folder
                    // keeps its first value, so later folders only add missing strings.
                    foreach (DirectoryInfo di in TranslationDirectory.GetDirectories(pattern))
                    {

                        string fullPath = Path.Combine(di.FullName, fileName);
                        TranslationPair[] pairs = null;

                        if (File.Exists(fullPath))
                        {
                            // The language switches only once a file is actually found.
                            if (foundOne == false)
                            {
                                _primaryLanguage = value;
                                _primaryTable.Clear();
                                foundOne = true;
                            }

                            using (StreamReader sr = new StreamReader(fullPath, Encoding.Unicode))
                            {
                                pairs = ser.Deserialize(sr) as TranslationPair[];

                                if (pairs == null)
                                {
                                    // Throws with the language already switched and any pairs from
                                    // earlier folders kept.
                                    throw new Exception("Could not deserialize file for " + value.ToString());
                                }
                                //insert only if the entry hasn't been loaded already
                                foreach (TranslationPair pair in pairs)
                                {
                                    if (_primaryTable.ContainsKey(pair.English) == false)
                                    {
                                        _primaryTable[pair.English] = pair.Translation;
                                    }
                                }
                            }
                        }

                    }

                }
            }
        }




        private SupportedLcid _secondaryLanguage;

        private System.Collections.Generic.SortedDictionary<string, string> _secondaryTable;

        /// <summary>
        /// Follows the same loading rules as PrimaryLanguage, filling the fallback table that is
        /// consulted only when the primary table lacks a string. Setting english leaves it empty.
        /// </summary>
        public SupportedLcid SecondaryLanguage
        {
            get
            {
                return _secondaryLanguage;
            }
            set
            {
                _secondaryLanguage = SupportedLcid.english;
                _secondaryTable.Clear();

                if (value != SupportedLcid.english)
                {
                    XmlSerializer ser = new XmlSerializer(typeof(TranslationPair[]));

                    //convert hong kong chinese to traditional chinese
                    if (value == SupportedLcid.chinese_hong_kong)
                    {
                        value = SupportedLcid.chinese_traditional;
                    }

                    //build file name for the selected language (fallback)
                    string fileName = (value).ToString() + ".xml";

                    //now look in all translation subdirectories
                    string pattern = "translations*";

                    //update flag
                    bool foundOne = false;

                    foreach (DirectoryInfo di in TranslationDirectory.GetDirectories(pattern))
                    {

                        string fullPath = Path.Combine(di.FullName, fileName);
                        TranslationPair[] pairs = null;

                        if (File.Exists(fullPath))
                        {
                            if (foundOne == false)
                            {
                                _secondaryLanguage = value;
                                _secondaryTable.Clear();
                                foundOne = true;
                            }

                            using (StreamReader sr = new StreamReader(fullPath, Encoding.Unicode))
                            {
                                pairs = ser.Deserialize(sr) as TranslationPair[];

                                if (pairs == null)
                                {
                                    throw new Exception("Could not deserialize file for " + value.ToString());
                                }
                                //insert only if the entry hasn't been loaded already
                                foreach (TranslationPair pair in pairs)
                                {
                                    if (_secondaryTable.ContainsKey(pair.English) == false)
                                    {
                                        _secondaryTable[pair.English] = pair.Translation;
                                    }
                                }
                            }
                        }

                    }

                }
            }
        }

        private DirectoryInfo _translationDirectory;

        /// <summary>
        /// Root of the translation files. The language setters read its translations* subfolders,
        /// while recording and the file-writing methods use english.xml in the root itself.
        /// </summary>
        public DirectoryInfo TranslationDirectory
        {
            get
            {
                return _translationDirectory;
            }
        }

        private bool _isRecording;

        /// <summary>
        /// Turning recording on replaces the primary table with the pairs in english.xml from the
        /// root directory, or with an empty table if that file is missing, so loaded translations
        /// are dropped. Turning it off keeps the table as it is.
        /// </summary>
        public bool IsRecording
        {
            get
            {
                return _isRecording;
            }
            set
            {
                _isRecording = value;

                if (value == true)
                {
                    string fileName = (SupportedLcid.english).ToString() + ".xml";
                    string fullPath = Path.Combine(TranslationDirectory.FullName, fileName);

                    _primaryTable = new SortedDictionary<string, string>();

                    if (File.Exists(fullPath))
                    {
                        XmlSerializer ser = new XmlSerializer(typeof(TranslationPair[]));
                        using (StreamReader sr = new StreamReader(fullPath, Encoding.Unicode))
                        {
                            TranslationPair[] pairs = ser.Deserialize(sr) as TranslationPair[];
                            foreach (TranslationPair pair in pairs)
                            {
                                // Add throws on a repeated English key, unlike the language
                                // setters, which keep the first value.
                                _primaryTable.Add(pair.English, pair.Translation);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// generate a translation file from the base of the collection
        /// </summary>
        public void WriteEnglishFile()
        {
            // Writes every pair in the primary table, in the table's sorted key order, over
            // english.xml in the root directory. Strings collected while recording carry the
            // placeholder text as their translation.
            if (TranslationDirectory.Exists == false)
            {
                TranslationDirectory.Create();
            }

            List<TranslationPair> pairsList = new List<TranslationPair>();
            foreach (KeyValuePair<string, string> pair in _primaryTable)
            {
                TranslationPair tp = new TranslationPair();
                tp.English = pair.Key;
                tp.Translation = pair.Value;
                pairsList.Add(tp);
            }

            XmlSerializer ser = new XmlSerializer(typeof(TranslationPair[]));

            string fileName = (SupportedLcid.english).ToString() + ".xml";
            string fullPath = Path.Combine(TranslationDirectory.FullName, fileName);
            using (StreamWriter sw = new StreamWriter(fullPath, false, Encoding.Unicode))
            {
                ser.Serialize(sw, pairsList.ToArray());
            }
        }

        /// <summary>
        /// for each language (except english), copy the contents from the english file
        /// </summary>
        public void CreateAllLanguageFileFromEnglish()
        {
            // Copies english.xml to "<name>.xml" for every other SupportedLcid name, in the root
            // directory, which the language setters do not search. File.Copy does not overwrite,
            // so an existing target throws and the remaining languages are not copied.
            string fileName = (SupportedLcid.english).ToString() + ".xml";
            string inputPath = Path.Combine(TranslationDirectory.FullName, fileName);

            string[] lcidNames = Enum.GetNames(typeof(SupportedLcid));

            string fullPath;
            foreach (string lcidName in lcidNames)
            {
                if (lcidName == "english")
                    continue;
                fullPath = Path.Combine(TranslationDirectory.FullName, lcidName + ".xml");
                File.Copy(inputPath, fullPath);
            }
        }

        /// <summary>
        /// designed to give a default secondary translation file whenever possible
        /// </summary>
        private static SupportedLcid DefaultSecondaryLanguage(SupportedLcid language)
        {
            // Slovak falls back to Czech. Every other language gets english, which leaves the
            // secondary table empty.
            SupportedLcid retVal = SupportedLcid.english;

            switch (language)
            {
                case SupportedLcid.slovak:
                    retVal = SupportedLcid.czech;
                    break;
                default:
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Gets the current UI language
        /// </summary>
        private static SupportedLcid CurrentLanguage()
        {
            // The UI culture's LCID is used directly as a SupportedLcid value, which works because
            // the enum values are LCID numbers. A culture without a matching member falls back to
            // english.
            CultureInfo info = System.Globalization.CultureInfo.CurrentUICulture;
            SupportedLcid lcid = SupportedLcid.english;

            if (Enum.IsDefined(typeof(SupportedLcid), info.LCID))
            {
                lcid = (SupportedLcid)(info.LCID);
            }
            else
            {
                lcid = SupportedLcid.english;
            }
            return lcid;
        }
    }
}
