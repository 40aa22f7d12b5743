/*
 * Builds a keyword index over documentation objects read from a tag-based file, and answers
 * keyword queries against it. GetCheetahIndex reads the file in the encoding named by its charset
 * declaration and walks the parsed tags. It hands each open object tag to ObjectParse, which
 * consumes that object's param tags from the same enumerator and returns the object's lowercased
 * words and file. Add stores each word against a KeyReference of file and id in the shared
 * dictionary. Search splits a query on the same separators and intersects the lists of all its
 * words, and Merge folds one index into another.
 */
namespace IXVEVO.Doc {
	using System;
	
	using System.IO;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using System.Security.Cryptography;
	using System.Text;
	/// <summary>
	/// Summary description for CheetahIndex.
	/// </summary>
	public class CheetahIndex {
		#region Private Data Members
		/// <summary>
		/// Maps each indexed word to the references of the objects containing it. Add keeps at most
		/// one entry per file and id pair in a list; Merge does not check for repeats.
		/// </summary>
		protected Dictionary<string, List<KeyReference>> cheetahDictionary;
		#endregion
		#region Object Parsing Utilities
		/// <summary>
		/// Collects one object's distinct words and the file path from its local param; file stays
		/// null if no such param appears.
		/// </summary>
		protected class IndexObject {
			public ArrayList words;
			public string file;
			public IndexObject() {
				words = new ArrayList();
			}
		}
		protected struct Param {
			public string Name;
			public string Value;
		}
		#endregion
		#region File Reader Methods
		/// <summary>
		/// Creates a Cheetah Index Object from a cheetah file
		/// </summary>
		/// <param name="fileName">File to parse</param>
		public static CheetahIndex GetCheetahIndex(string fileName,string id) {
			CheetahIndex c = new CheetahIndex();
            c.cheetahDictionary = new Dictionary<string, List<KeyReference>>();
            
            // The charset value found in the file picks the decoding, so a file without a charset
            // declaration makes this call throw.
            Encoding encoding = Helper.GetEncoding(fileName);
			string cheetahFile;
			using (StreamReader streamReader = new StreamReader(fileName,encoding))
				cheetahFile = streamReader.ReadToEnd();
			
			CheetahTag[] cheetahTags = CheetahTag.Parse(cheetahFile);
			IEnumerator cheetahEnum = cheetahTags.GetEnumerator();
			while (cheetahEnum.MoveNext()) {
				CheetahTag nextTag = (CheetahTag)cheetahEnum.Current;
				// Only opening object tags start an entry; any other tag outside an object is
				// skipped here.
				if (nextTag.Name == "object" &&	nextTag.IsOpen) {
					// The same enumerator is passed on, so once ObjectParse has consumed through
					// the closing object tag, this loop resumes with the tag after it.
					IndexObject indexObject = c.ObjectParse(ref cheetahEnum);
					KeyReference kr;
					// Every word of the object shares this one reference, built from the object's
					// file and the caller's id.
					kr.File = indexObject.file;
					kr.ID=id;
					foreach (string word in indexObject.words) {
						Add(c, word, kr);
					}
				}
			}
			return c;
		}
		#endregion
        /// <summary>
        /// Splits the trimmed keyword on whitespace, parentheses, commas and slashes and files the
        /// reference under each piece, keeping case as given. A piece whose list already holds the
        /// same file and id is skipped. For example, "usb/printer" adds the reference under "usb"
        /// and under "printer".
        /// </summary>
        public static void Add(CheetahIndex c, string keyword, KeyReference newNode)
        {
            //Remove extra spaces
            keyword = keyword.Trim();

            //See if keyword exists
            if (keyword.Length <= 0)
            {
                return;
            }

            Regex dictionaryParser = new Regex(@"[\s(),/]+");
            string[] dictionaryKeywords = dictionaryParser.Split(keyword);

            foreach (string word in dictionaryKeywords)
            {
                if (c.cheetahDictionary.ContainsKey(word))
                {

                    List<KeyReference> nodeList = c.cheetahDictionary[word];

                    bool found = false;
                    foreach (KeyReference node1 in nodeList)
                    {
                        if (node1.File == newNode.File && node1.ID == newNode.ID)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        c.cheetahDictionary[word].Add(newNode);
                    }
                }
                else
                {
                    // Each new word gets its own list, so a later reference to one word does not
                    // reach the others.
                    List<KeyReference> theNodes = new List<KeyReference>();
                    theNodes.Add(newNode);
                    c.cheetahDictionary.Add(word, theNodes);
                }
            }
		}
		#region Cheetah Index Properties
		/// <summary>
		/// Returns the word's list copied into an array, or null when the word was never indexed;
		/// the lookup is case-sensitive.
		/// </summary>
		public KeyReference[] this[string keyword] {
			get {
				KeyReference[] output = null;
				if (cheetahDictionary.ContainsKey(keyword)) {
					output = cheetahDictionary[keyword].ToArray();
				}
				return output;
			}
		}
		#endregion
		#region Data Manipulation Methods
		private KeyReference[] And(KeyReference[] set1, KeyReference[] set2) {
			List<KeyReference> common = new List<KeyReference>();
			// Loops over the shorter array and tests each element against the longer one, so the
			// result follows the shorter array's order. For example, sizes 2 and 50 give 2 passes
			// of up to 50 comparisons each.
			if (set1.Length >= set2.Length) {
				foreach (KeyReference node in set2) {
					if (Contains(node,set1)) {
						common.Add(node);
					}
				}
			} else {
				foreach (KeyReference node in set1) {
					if (Contains(node,set2)) {
						common.Add(node);
					}
				}
			}
			return common.ToArray();
		}
		/// <summary>
		/// Linear scan; two references match only when both File and ID are equal.
		/// </summary>
		private bool Contains(KeyReference key, KeyReference[] keys) {
			foreach (KeyReference testKey in keys) {
				if (testKey.File == key.File && key.ID==testKey.ID) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Performs a search against the index keywords
		/// </summary>
		/// <param name="keyword"></param>
		/// <returns></returns>
		public KeyReference[] Search(string keyword) {
			//Remove extra spaces
			keyword = keyword.Trim();
			//See if keyword exists
			if (keyword.Length <= 0) {
				return null;
			}
			
			// Uses the same separators as Add and ObjectParse, so a query splits into the same
			// pieces the index was built from. Words indexed from files are stored lowercase, so
			// query words must be lowercase to match them.
			Regex parser = new Regex(@"[\s(),/]+");
			
			string[] keywords = parser.Split(keyword);
			if (keywords.Length == 1) {
				if (cheetahDictionary.ContainsKey(keywords[0])) {
					return cheetahDictionary[keywords[0]].ToArray();
				} else {
					return null;
				}
			} else if (keywords.Length > 1) {
				// Any query word absent from the dictionary makes the whole search return null, so
				// the result is an AND of all the words. For "printer setup", the search starts
				// with printer's references and intersects them with setup's; two lists with
				// nothing in common give an empty array, not null.
				if (cheetahDictionary.ContainsKey(keywords[0])) {
					List<KeyReference> tempSet1 = new List<KeyReference>();
					List<KeyReference> tempSet2 = new List<KeyReference>();
					KeyReference[] intersection = null;
					tempSet1.AddRange(cheetahDictionary[keywords[0]].ToArray());
					for (int i = 1; i < keywords.Length; i++) {
						if (cheetahDictionary.ContainsKey(keywords[i])) {
							tempSet2.Clear();
							tempSet2.AddRange(cheetahDictionary[keywords[i]].ToArray());
							intersection = And(tempSet1.ToArray(),tempSet2.ToArray());
							tempSet1.Clear();
							tempSet1.AddRange(intersection);
						} else {
							return null;
						}
					}
					// intersection is set here because the loop has run at least once.
					return intersection;
				} else {
					return null;
				}
			}
			return null;
		}
		#endregion
		#region Merging methods
		/// <summary>
		/// Appends c2's lists into c1 without checking for duplicates. For a word new to c1, c1
		/// takes c2's list object itself, so later additions under that word through either index
		/// show in both.
		/// </summary>
		public static void Merge(CheetahIndex c1, CheetahIndex c2) {
			foreach (KeyValuePair<string, List<KeyReference>> kvp in c2.cheetahDictionary) {
				if (c1.cheetahDictionary.ContainsKey(kvp.Key)) {
					c1.cheetahDictionary[kvp.Key].AddRange(kvp.Value);
				} else {
					c1.cheetahDictionary.Add(kvp.Key,kvp.Value);
				}
			}
		}
		#endregion
		#region Private Parsing Methods
		/// <summary>
		/// Parses an entire cheetah object and returns an index entry
		/// </summary>
		/// <param name="tagEnum">Input cheetah tag enumeration will be at the end of the object when the function returns.</param>
		/// <returns></returns>
		protected IndexObject ObjectParse(ref IEnumerator tagEnum) {
			// Reads the tags after an opening object tag until its closing tag; if the tags run
			// out first, the words gathered so far are returned.
			IndexObject indexObject = new IndexObject();
			while (tagEnum.MoveNext()) {
				CheetahTag nextTag = (CheetahTag)tagEnum.Current;
				if (nextTag.Name == "param") {
					Param p = ParamParse(tagEnum);
					switch (p.Name) {
						case "name":
							Regex wordParser = new Regex(@"[\s(),/]+");
							// For example, the value "setup, printer (usb)" splits into "setup",
							// "printer", "usb" and an empty piece after the parenthesis. The
							// length check below drops that empty piece, single letters and
							// repeats.
							string[] words = wordParser.Split(p.Value.ToLower());
							foreach (string word in words) {
							  if ((!indexObject.words.Contains(word)) && word.Length > 1) {
								indexObject.words.Add(word);
							  }
							}
							break;
						case "local":
							indexObject.file = p.Value;
							break;
						default:
							// Param names other than name and local, including the empty name left
							// when the attribute text did not match, stop the parse with an
							// exception.
							throw new Exception("Unexpected attribute value found for param Name:" + p.Name);
					}
				} else if (nextTag.Name == "object" && !nextTag.IsOpen) {
					break;
				} else {
					// Any tag inside an object other than a param or the closing object tag is
					// rejected.
					throw new Exception("End of Object not found");
				}
			}
			return indexObject;
		}

		/// <summary>
		/// Parses a param tag to extract name value pairs for an object.
		/// </summary>
		/// <param name="tagEnum">Cheetah tag enumeration</param>
		/// <returns></returns>
		protected Param ParamParse(IEnumerator tagEnum) {
			// Expects name="..." followed by value="..."; attribute text that does not fit leaves
			// both groups empty. Both parts are lowercased, which also lowercases the file path
			// taken from local.
			Regex valueParser = new Regex(@"\s*name=""(.*)""\s*value=""([^""]*)""");
			CheetahTag thisTag = (CheetahTag)tagEnum.Current;
			Match m = valueParser.Match(thisTag.AttributeText);
			Param p = new Param();
			p.Name = m.Groups[1].Value.ToLower();
			p.Value = m.Groups[2].Value.ToLower();
			return p;
		}

		#endregion		
	}
}
