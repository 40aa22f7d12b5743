namespace IXVEVO.Doc {

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Data;
	using System.Xml;
	using System.Windows.Forms;
	/// <summary>
	/// Summary description for TranslationXML.
	/// </summary>
	public class TranslationXML {
		public TranslationXML() {}

		public void Create(string folderFrom,string folderTo, string [] stringsTranslation,out string[] errors) {
			SupportedLanguages supportedLanguages=new SupportedLanguages();
			List<string> list=new List<string>();
			foreach(KeyValuePair<SupportedLcid,string> pair in supportedLanguages) {
				string fileName="\\"+pair.Key+".xml";
				string fileFrom=folderFrom+fileName;
				string fileTo=folderTo+fileName;
				string error="";
				
				// The output folder is created on the first loop pass if it is missing.
				if(!Directory.Exists(folderTo)) {
					Directory.CreateDirectory(folderTo);
				}
				
				if(File.Exists(fileFrom)) {
					Go(pair.Value,fileFrom,fileTo,stringsTranslation,ref error);
					if(error!="") {
						list.Add("Translation strings not found for "+pair.Value+":");
						list.Add(error);
					}
				}else {
					list.Add("Translation file not found: "+fileFrom);
				}
			}
			errors=list.ToArray();
		}

		public static void Go(string language,string fileFrom,string fileTo,string[] stringsTranslation,ref string error) {
			// read and extract the translations from the xml file
			DataSet ds=new DataSet();
			// Case sensitivity is needed so that English keys differing only by case select
			// different rows.
			ds.CaseSensitive=true;
			XmlReaderSettings readerSettings=new XmlReaderSettings();
			// Prohibiting DTDs and clearing the resolver stop the input XML from pulling in
			// external content.
			readerSettings.DtdProcessing=DtdProcessing.Prohibit;
			readerSettings.XmlResolver=null;
			using(XmlReader reader=XmlReader.Create(fileFrom,readerSettings)) {
				ds.ReadXml(reader);
			}
			DataTable dt = ds.Tables["TranslationPair"];
			
			// create a new dataset to hold the entries needed for the doc
			DataSet newDS=new DataSet();
			newDS.CaseSensitive=true;
			
			DataTable newdt=new DataTable("TranslationPair");
			newdt.Columns.Add("English",typeof(string));
			newdt.Columns.Add("Translation",typeof(string));
			
			// will loop through each code need in this doc and add it to the new table if it exists.  
			foreach(string lookup in stringsTranslation) {
				// Single quotes are doubled inside the filter literal so that lookup text
				// containing an apostrophe still parses. A file without entries has no table,
				// so every lookup is missing.
				DataRow[] rows=dt==null ? new DataRow[0] : dt.Select("English = "+quote(lookup));
				if(rows.Length!=0) {
					DataRow row=newdt.NewRow();
					// If several source rows share an English key, only the first one is used.
					row["English"]=rows[0]["English"];
					row["Translation"]=rows[0]["Translation"];
					newdt.Rows.Add(row);
				}else {
					// Each missing string is appended followed by a tab and a newline; an empty
					// error string means every lookup was found.
					error+=lookup+"\t\n";
				}
			}
			
			// Sort the entries
			Hashtable table = new Hashtable(newdt.Rows.Count);
			string newKey;
			foreach(DataRow row in newdt.Rows) {
				newKey=row["English"].ToString();
				// Duplicate lookups collapse to one row; SortedList then orders rows by English
				// text using the default comparer.
				if(!table.Contains(newKey)) {
					table.Add(newKey, row);
				}
			}
			SortedList sortedList = new SortedList(table);
			
			// create the xml output file
			xmlWrite(fileTo,language, sortedList.Values);
		}

		public static void xmlWrite(string file,string language, ICollection rows) {
			// Overwrites any existing file; the root element name matches the layout the
			// XmlSerializer uses for a list of TranslationPair.
			XmlTextWriter xtw=new XmlTextWriter(file,System.Text.Encoding.UTF8);
			xtw.WriteStartDocument();
			xtw.WriteStartElement("ArrayOfTranslationPair");
			xtw.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
			xtw.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
			foreach(DataRow row in rows) {
				xtw.WriteStartElement("TranslationPair");
				xtw.WriteStartElement("English");
				xtw.WriteString(row["English"].ToString());
				xtw.WriteEndElement();
				xtw.WriteStartElement("Translation");
				xtw.WriteString(row["Translation"].ToString());
				xtw.WriteEndElement();
				xtw.WriteEndElement();
			}
			xtw.WriteEndElement();
			xtw.Close();
		}

		private static string quote(string str) {
			if(str==null) {
				return "''";
			}
			return "'" + str.Replace("'", "''") + "'";
		}
	}
}
