using System;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using System.Management;
using System.Windows.Forms;

namespace IXVEVO.Doc
{
	/// <summary>
	/// Summary description for Helper.
	/// </summary>
	public class Helper
	{
		#region Enums
		public enum enumAudience {
			Unknown						= 0,
			Commercial					= 1,
			Consumer					= 2
		}

		public enum enumOS {
			Unknown						= 0,
			XP							= 1,
			Vista						= 2,
			Win7						= 3
		}

		public enum enumBrand {
			Unknown						= 0,
			HP							= 1,
			/// <summary>
			/// Compaq is 16 so that DualBranded, 17, is IXVEVO and Compaq combined as bit flags.
			/// </summary>
			Compaq						= 16,
			DualBranded					= 17
		}

		#endregion

		/// <summary>
		/// Finds the encoding used for the file by seaching for the "charset" string
		/// that always exists in "pagelist.htm"
		/// </summary>
		/// <param name="file"></param>
		/// <returns>Encoding info</returns>
		public static Encoding GetEncoding(string file)
        {
            string encodingType = null;
            // Lines are read with the system default code page only to find the charset
            // declaration, which is assumed to be plain ASCII.
            using (StreamReader fReader = new StreamReader(file, Encoding.Default))
            {
                Regex firstContentType = new Regex("charset=([^\"\\s]+)");
                Match firstMatch = null;
                string line = null;
                while ((line = fReader.ReadLine()) != null)
                {
                    firstMatch = firstContentType.Match(line);
                    if (firstMatch.Success)
                    {
                        break;
                    }
                }
                // If no line holds a charset, this group is empty or the match is null, and
                // GetEncoding then throws.
                encodingType = firstMatch.Groups[1].Value;
            }
            return Encoding.GetEncoding(encodingType);
		}

		public static enumBrand GetSystemBrand() {
			ManagementScope oMs = new ManagementScope();
			oMs.Options.Impersonation = ImpersonationLevel.Impersonate;
			ObjectQuery oQuery = new ObjectQuery("Select Model from Win32_ComputerSystem");
			ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
			ManagementObjectCollection oReturnCollection = oSearcher.Get();
			string model=null;
			foreach (ManagementObject oReturn in oReturnCollection) 
			{
				model	= oReturn.GetPropertyValue("Model") as string;
				// Throws if the Model property is null.
				model	= model.ToLower();
				// Any model whose name contains "presario" counts as Compaq; everything else
				// defaults to IXVEVO.
				if(model.Contains("presario")) {
					return enumBrand.Compaq;
				}
			}
			return enumBrand.HP;
		}
		
		public static enumOS GetOS() {
			ManagementScope oMs = new ManagementScope(); 
			oMs.Options.Impersonation = ImpersonationLevel.Impersonate; 
 
			ObjectQuery oQuery = new ObjectQuery("SELECT * FROM Win32_OperatingSystem"); 
			ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery); 
			string strVersion = null;
			ManagementObjectCollection oReturnCollection = oSearcher.Get(); 
			foreach (ManagementObject oReturn in oReturnCollection) 
			{ 
				strVersion = oReturn.GetPropertyValue("Version") as string;
				// The version string has the form major.minor.build, so for example "6.1.7601"
				// gives major 6 and minor 1, which maps to Win7, as does any later version.
				string[] versionValues=strVersion.Split(new char[] {'.'});
				int version=Convert.ToInt32(versionValues[0]);
				int subVersion=Convert.ToInt32(versionValues[1]);
				if(version==5 && subVersion==1) {
					return enumOS.XP;
				}else if(version==6 && subVersion==0) {
					return enumOS.Vista;
				}else if(version==6 && subVersion==1) {
					return enumOS.Win7;
				}else if(version>6 || (version==6 && subVersion>=1)) {
					return enumOS.Win7;
				}
			}
			return enumOS.Unknown;
		}
		
		#region Replacing Escape Codes
		public static string GetCurrentDirectory() {
			// Strips the executable name, for example "C:\App\tool.exe" becomes "C:\App".
			return Path.GetDirectoryName(Application.ExecutablePath);
		}

		public static string ReplaceEscapeCodes(string str) {
			return Regex.Replace(str, "&(#\\d{2,4}|amp|apos|quot|nbsp);",new MatchEvaluator(delegate(Match m) {
				string result=null;
				switch(m.Groups[1].Value) {
					case "amp":
							result="&";
							break;
					case "apos":
							result="'";
							break;
					case "quot":
					case "#34":
							result="\"";
							break;
					case "#8209":
							result="-";
							break;
					// Any other numeric entity, and nbsp, becomes a single space.
					default:
							result=" ";
							break;
				}
			return result;}));
		}
		#endregion
	}
}
