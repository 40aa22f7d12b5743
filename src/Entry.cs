namespace IXVEVO.Doc {
	using System;
	using System.IO;
	using System.Collections.Generic;

	/// <summary>
	/// Represents an Entry in the Doc_ID.xml file
	/// </summary>
	public class Entry {
		#region Data Members

		private string _id;
		private string _source;
		private SupportedLcid _primaryLanguage;
		private SupportedLcid _secondaryLanguage;

		#endregion Data Members

		#region Properties

		public string Source {
			get {
				return _source;
			}
			set {
				_source = value;
			}
		}
		public SupportedLcid PrimaryLanguage {
			get {
				return _primaryLanguage;
			}
			set {
				_primaryLanguage = value;
			}
		}
		public SupportedLcid SecondaryLanguage {
			get {
				return _secondaryLanguage;
			}
			set {
				_secondaryLanguage = value;
			}
		}
		public string Dir {
			get {
				return GetSourceTargetDir();
			}
		}
		public string LangDir {
			get {
				return GetEntryLangDir();
			}
		}
		public string ID {
			get {
				return _id;
			}
			set {
				// Trimmed here so file and directory patterns built from the id carry no stray
				// spaces; a null id throws.
				_id = value.Trim();
			}
		}
		public string PDF {
			get {
				return GetPdfFile();
			}
		}
		public string[] PDFS {
			get {
				return GetAllPdfFiles();
			}
		}

		#endregion properties

		#region Constructors

		/// <summary>
		/// Creates an instace of Entry
		/// </summary>
		/// <param name="id"></param>
		/// <param name="source"></param>
		public Entry(string id, string source,SupportedLcid primaryLanguage,SupportedLcid secondaryLanguage) {
			ID = id;
			Source = source;
			PrimaryLanguage = primaryLanguage;
			SecondaryLanguage = secondaryLanguage;
		}
		/// <summary>
		/// Creates an instace of Entry
		/// </summary>
		/// <param name="id"></param>
		/// <param name="source"></param>
		public Entry(string id, string source) {
			ID = id;
			Source = source;
		}
		/// <summary>
		/// Creates an instace of Entry
		/// </summary>
		/// <param name="id"></param>
		public Entry(string id) :
			this(id, Helper.GetCurrentDirectory()) {
		}

		public Entry(string id,SupportedLcid primaryLanguage,SupportedLcid secondaryLanguage) :
			this(id, Helper.GetCurrentDirectory(),primaryLanguage,secondaryLanguage) {
		}
		
		/// <summary>
		/// This constructor leaves ID null, so Dir, PDF and PDFS build search patterns from a null
		/// id.
		/// </summary>
		public Entry(SupportedLcid primaryLanguage,SupportedLcid secondaryLanguage)
		{
			Source=Helper.GetCurrentDirectory();
			PrimaryLanguage=primaryLanguage;
			SecondaryLanguage=secondaryLanguage;
		}


		#endregion constructors

		/// <summary>
		/// Methode that searches for the Entry its Directory in functionof the PrimaryLanguage then the Secondary Language finally English. 
		/// If none of them if fouond the first fouund directory is returned.
		/// </summary>
		/// <returns>Directpry of the Entry in prefered langugae</returns>
		private string GetEntryLangDir() {
			try {
				// GetSourceTargetDir returns an empty string when nothing matches.
				if(this.Dir == "") {
					return "";
				}

				// Order of preference is primary language, then secondary, then English; the first
				// existing folder wins.
				string dirExtension = HpLanguage.CheetahExtension(this.PrimaryLanguage);
				DirectoryInfo dir = new DirectoryInfo(Path.Combine(this.Dir, dirExtension));
				if(dir.Exists) {
					return dir.FullName;
				}

				dirExtension = HpLanguage.CheetahExtension(this.SecondaryLanguage);
				dir = new DirectoryInfo(Path.Combine(this.Dir, dirExtension));
				if(dir.Exists) {
					return dir.FullName;
				}

				dirExtension = HpLanguage.CheetahExtension(SupportedLcid.english);
				dir = new DirectoryInfo(Path.Combine(this.Dir, dirExtension));
				if(dir.Exists) {
					return dir.FullName;
				}

				return "";
			}catch(Exception ) {
				return "";
			}
		}

		/// <summary>
		/// Trys to find a Pdf file.
		/// </summary>
		/// <returns>Full file name of the file found or empty string.</returns>
		private string GetPdfFile() {
			FileInfo fileInfo = GetEntryFile(ID, this.PrimaryLanguage);
			if(fileInfo != null) {
				return fileInfo.FullName;
			}
			fileInfo = GetEntryFile(ID, this.SecondaryLanguage);
			if(fileInfo != null) {
				return fileInfo.FullName;
			}
			fileInfo = GetEntryFile(ID, SupportedLcid.english);
			if(fileInfo != null) {
				return fileInfo.FullName;
			}
			return "";
		}

		/// <summary>
		/// Delivers all PDF files for an Entry. Normaly that are all pdf's in supprted language.
		/// </summary>
		/// <returns></returns>
		private string[] GetAllPdfFiles() {
			List<string> list=new List<string>();
			// Get the file name, must be with a valid pdf name, so nice try
			DirectoryInfo dirInfo = new DirectoryInfo(this.Source);
			// Each "?" matches one character, so only names with exactly four characters after the
			// dash are returned.
			string fileFilter=ID+"-????.pdf";
			// To get the input
			FileInfo[] fileInfos = dirInfo.GetFiles(fileFilter);
			foreach(FileInfo fileInfo in fileInfos) {
				// The language code is the two characters after the id and its dash.
				string languageCode=fileInfo.Name.Substring(ID.Length+1,2);
				FileInfo foundFileInfo=GetEntryFile(ID,languageCode);
				if(foundFileInfo!=null) {
					list.Add(foundFileInfo.FullName);
				}
			}
			if(list.Count>0) {
				return list.ToArray();
			}
			// Returns null rather than an empty array when nothing is found, so callers must check
			// for null.
			return null;
		}
		
		private FileInfo GetEntryFile(string baseName, SupportedLcid lcid) {
			return GetEntryFile(baseName, HpLanguage.Code(lcid));
		}

		private FileInfo GetEntryFile(string baseName, string languageCode) {
			DirectoryInfo root = new DirectoryInfo(this.Source);
			string fileName = baseName + "-" + languageCode + "??.pdf";
			FileInfo[] pdfs = root.GetFiles(fileName);
			FileInfo result;
			if(pdfs.Length > 0) {
				// Sorting by name in descending order puts the highest two-character suffix first,
				// so that file is the one returned.
				Array.Sort(pdfs, delegate(FileInfo left,FileInfo right) {
					return string.Compare(right.Name, left.Name);
				});
				result = pdfs[0];
			}else
				result = null;
			return result;
		}

		private string GetSourceTargetDir()
		{
			// The leading "*" allows prefixes before the id, so a nested or prefixed folder name
			// still matches.
			string searchString = "*" + ID + "-*??";
			DirectoryInfo dirInfo = new DirectoryInfo(Source);
			DirectoryInfo[] dirs = dirInfo.GetDirectories(searchString);

			// Looking for the Name of the entry idt may be nested
			if(dirs.Length>0){
				Array.Sort(dirs, delegate(DirectoryInfo left,DirectoryInfo right) {
					// Compares only the part of each name from the id onward, so any prefix has no
					// effect on the descending order.
					return string.Compare(right.Name.Substring(right.Name.IndexOf(ID)), left.Name.Substring(left.Name.IndexOf(ID)));
				});
				return dirs[0].FullName;
			}
			
			return "";
		}
		
	}
}
