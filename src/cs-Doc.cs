using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace IXVEVO.Doc
{
    /// <summary>
    /// Supported Language and LCIDs for ISS
    /// </summary>
    public enum SupportedLcid
    {
        arabic = 1025,
        brazilian = 1046,
        chinese_simplified = 2052,
        chinese_hong_kong = 3076,
        chinese_traditional = 1028,
        czech = 1029,
        danish = 1030,
        dutch = 1043,
        english = 1033,
        finnish = 1035,
        french = 1036,
        german = 1031,
        greek = 1032,
        hebrew = 1037,
        hungarian = 1038,
        italian = 1040,
        japanese = 1041,
        korean = 1042,
        norwegian = 1044,
        polish = 1045,
        portuguese = 2070,
        russian = 1049,
        slovenian = 1060,
        spanish = 3082,
        swedish = 1053,
        turkish = 1055,
        slovak = 1051,
        ukrainian = 1058,
        indonesian = 1057,
        bulgarian = 1026,
        estonian = 1061,
        croatian = 1050,
        latvian = 1062,
        lithuanian = 1063,
        romanian = 1048,
        serbian = 3098,
        thai = 1054,
        cambodian = 1107,
        bosnian = 8218
    }

    /// <summary>
    /// Translates the LCID to ISS required Language code
    /// </summary>
    public class HpLanguage
    {
        /// <summary>
        /// Translates into Extension names that are used in the
        /// Cheetah framework to identify the Language.
        /// Most are obvious, except for those who are
        /// language/country combination.
        /// 
        /// This function handles this for all Languages
        /// </summary>
        /// <param name="lcid"></param>
        /// <returns></returns>
        public static string CheetahExtension(SupportedLcid lcid)
        {
            string extension = null;
            // Throws for an lcid that the runtime has no culture for; every SupportedLcid value is
            // passed straight to CultureInfo.
            System.Globalization.CultureInfo info = new System.Globalization.CultureInfo((int)lcid);

            // Only the first two characters of the culture name are used, so "zh-CN" and "zh-TW"
            // both reach the "zh" case and the country part must be decided from the lcid itself.
            string LanguageCode = info.Name.Substring(0, 2);
            switch (LanguageCode)
            {
                // Norwegian 1044 gives culture name "nb-NO", so without this case the default
                // would produce "nb_ww".
                case "nb": // IXVEVO wants no_ww
                    extension = "no_ww";
                    break;
                case "pt":
                    // Only brazilian (1046) yields "pt_ww"; portuguese (2070) yields "pt_pt".
                    extension = LanguageCode + (lcid == SupportedLcid.brazilian ? "_ww" : "_pt");
                    break;
                case "zh":
                    // Only chinese_simplified (2052) yields "zh_cn"; chinese_traditional and
                    // chinese_hong_kong both yield "zh_tw".
                    extension = LanguageCode + (lcid == SupportedLcid.chinese_simplified ? "_cn" : "_tw");
                    break;
                // The culture for cambodian (1107) is named "km-KH", so this "kh" case is not
                // reached by it and it falls to the default, which gives "km_ww".
                case "kh": // IXVEVO wants km_ww
                    extension = "km_ww";
                    break;
                default:
                    // Examples: german 1031 "de-DE" gives "de_ww", serbian 3098 gives "sr_ww",
                    // bosnian 8218 gives "bs_ww".
                    extension = LanguageCode + "_ww";
                    break;
            }
            return extension;
        }

        /// <summary>
        /// This is the ISS required Language Code - it is NOT the LCID or go back to the LCID
        /// </summary>
        /// <param name="lcid"></param>
        /// <returns></returns>
        public static string Code(SupportedLcid lcid)
        {
            // Any lcid without a case below keeps "00", the same code as english, so a new enum
            // value silently maps to English until a case is added.
            string code = "00";

            switch (lcid)
            {
                case SupportedLcid.arabic:
                    code = "17";
                    break;

                case SupportedLcid.chinese_simplified:
                    code = "AA";
                    break;

                // Hong Kong and traditional Chinese deliberately share "AB", matching their shared
                // "zh_tw" extension.
                case SupportedLcid.chinese_hong_kong:
                case SupportedLcid.chinese_traditional:
                    code = "AB";
                    break;

                case SupportedLcid.czech:
                    code = "22";
                    break;

                case SupportedLcid.danish:
                    code = "08";
                    break;

                case SupportedLcid.dutch:
                    code = "33";
                    break;

                case SupportedLcid.english:
                    code = "00";
                    break;

                case SupportedLcid.finnish:
                    code = "35";
                    break;

                case SupportedLcid.french:
                    code = "05";
                    break;

                case SupportedLcid.german:
                    code = "04";
                    break;

                case SupportedLcid.greek:
                    code = "15";
                    break;

                case SupportedLcid.hebrew:
                    code = "BB";
                    break;

                case SupportedLcid.hungarian:
                    code = "21";
                    break;

                case SupportedLcid.italian:
                    code = "06";
                    break;

                case SupportedLcid.japanese:
                    code = "29";
                    break;

                case SupportedLcid.korean:
                    code = "AD";
                    break;

                case SupportedLcid.norwegian:
                    code = "09";
                    break;

                case SupportedLcid.polish:
                    code = "24";
                    break;

                case SupportedLcid.portuguese:
                    code = "13";
                    break;

                case SupportedLcid.brazilian:
                    code = "20";
                    break;

                case SupportedLcid.russian:
                    code = "25";
                    break;

                case SupportedLcid.slovak:
                    code = "23";
                    break;

                case SupportedLcid.slovenian:
                    code = "BA";
                    break;

                case SupportedLcid.spanish:
                    code = "16";
                    break;

                case SupportedLcid.swedish:
                    code = "10";
                    break;

                case SupportedLcid.turkish:
                    code = "14";
                    break;
                // End of  Original 28


                // Defined in LingoName.xml but not in IXVEVO, therefore we have to guess!
                case SupportedLcid.indonesian:
                    // Codes from here on are two-character strings like the rest, some alphabetic,
                    // so callers must treat them as text, not numbers.
                    code = "ID";
                    break;

                case SupportedLcid.bulgarian:
                    code = "26";
                    break;

                case SupportedLcid.croatian:
                    code = "BC";
                    break;

                case SupportedLcid.estonian:
                    code = "E4";
                    break;

                case SupportedLcid.latvian:
                    code = "E1";
                    break;

                case SupportedLcid.lithuanian:
                    code = "E2";
                    break;

                case SupportedLcid.serbian:
                    code = "E3";
                    break;

                case SupportedLcid.romanian:
                    code = "27";
                    break;

                case SupportedLcid.thai:
                    code = "28";
                    break;

                case SupportedLcid.ukrainian:
                    code = "BD";
                    break;

                case SupportedLcid.cambodian:
                    code = "FG";
                    break;

                case SupportedLcid.bosnian:
                    code = "FJ";
                    break;
            }
            return code;
        }
    }

    /// <summary>
    /// Parses a store of Cheetah Tags from files
    /// </summary>
    public class CheetahTag
    {
        /// <summary>
        /// Reads in a chunk of text and seperates it on Cheetah Tags
        /// </summary>
        /// <param name="text">String of text containing Cheetah Tags</param>
        /// <returns></returns>
        public static CheetahTag[] Parse(string text)
        {
            // Group 1 is the optional slash of a closing tag, group 2 the tag name, group 3
            // everything up to ">"; an attribute value containing ">" ends the match early.
            Regex tag = new Regex(@"<(/?)([a-zA-Z]+)([^>]*)>");
            MatchCollection result = tag.Matches(text);
            // Tags keep document order, which the table-of-contents reader relies on when stepping
            // through them one by one.
            CheetahTag[] tags = new CheetahTag[result.Count];
            for (int i = 0; i < result.Count; i++)
                tags[i] = new CheetahTag(result[i]);
            return tags;
        }

        /// <summary>
        /// The name of the Tag
        /// </summary>
        public string Name
        {
            // Lower-cased so comparisons against "ul", "li" and "object" are case-insensitive.
            get { return match.Groups[2].Value.ToLower(); }
        }

        /// <summary>
        /// Whether the Tag is open or closed
        /// </summary>
        public bool IsOpen
        {
            // True for "<ul>" and for self-written tags like "<param .../>", since only a leading
            // slash marks a closing tag.
            get { return match.Groups[1].Length == 0; }
        }

        /// <summary>
        /// The attribute within the tag eg "param name = 999"
        /// </summary>
        public string AttributeText
        {
            get { return match.Groups[3].Value; }
        }

        /// <summary>
        /// Full Tag <param name="13"> </param>
        /// </summary>
        public string Full
        {
            get
            {
                return match.Groups[0].Value;
            }
        }

        /// <summary>
        /// The index of the tag in the containing file
        /// </summary>
        public int Index
        {
            // Character offset into the text passed to Parse, not into the original file bytes.
            get { return this.match.Index; }
        }

        /// <summary>
        /// The length of the tag in chars
        /// </summary>
        public int Length
        {
            get { return match.Length; }
        }


        #region ++ Protected ++
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aMatch">Result of a regular expression that is capable of yielding Cheetah
        /// tags</param>
        protected CheetahTag(Match aMatch)
        {
            this.match = aMatch;
        }
        #endregion
        private Match match;
    }

    public struct KeyReference
    {
        public string File;
        public string ID;
    }
}
