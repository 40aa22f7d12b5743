/*
 * Holds one document's id together with the audience, operating system and brand it targets, and
 * converts text settings into those enums. The audience parser falls back to Unknown. The OS and
 * brand parsers throw unless the audience passed in is Commercial or Consumer respectively, so the
 * audience has to be resolved first.
 */
namespace IXVEVO.Doc {
	using System;
	
	/// <summary>
	/// Manages Document ids
	/// </summary>
	[Serializable]
	public class DocumentID {

		#region Types

		/// <summary>
		/// category is 0, so Xml and Pdf take 1 and 2.
		/// </summary>
		public enum enumEntryType {
			category	= 0,
			Xml,
			Pdf
		}

		#endregion

		#region Data Members

		private Helper.enumAudience _Audience;
		private Helper.enumOS _OS;
		private Helper.enumBrand _Branding;
		private string _DocID;
		
		#endregion

		#region Properties

		public Helper.enumAudience Audience {
			set {
				_Audience = value;
			}
			get {
				return _Audience;
			}
		}
		
		/// <summary>
		/// Case-insensitive match; any other text, including an empty string or null, yields
		/// Unknown rather than an exception.
		/// </summary>
		public static Helper.enumAudience GetAudienceFromString(string theAudienceAsString) {
			if(string.Compare(theAudienceAsString, "Commercial", true) == 0) {
				return Helper.enumAudience.Commercial;
			} else { if(string.Compare(theAudienceAsString, "Consumer", true) == 0) {
				return Helper.enumAudience.Consumer;
			} else return Helper.enumAudience.Unknown;}
		}

		public Helper.enumOS OS {
			set {
				_OS = value;
			}
			get {
				return _OS;
			}
		}

		/// <summary>
		/// Only a Commercial audience accepts an OS. For that audience, "xp", "VISTA" or "win7"
		/// match in any case and any other text throws. Every other audience throws whatever the
		/// text.
		/// </summary>
		public static Helper.enumOS GetOSFromString(Helper.enumAudience theAudience, string theOSAsString) {
			switch(theAudience) {
				// Commercial only
				case Helper.enumAudience.Commercial:
					if(string.Compare(theOSAsString, "XP", true) == 0) {
						return Helper.enumOS.XP;
					} else { if(string.Compare(theOSAsString, "Vista", true) == 0) {
						return Helper.enumOS.Vista;
					} else { if(string.Compare(theOSAsString, "Win7", true) == 0) {
						return Helper.enumOS.Win7;
					} else {
						throw new Exception(theOSAsString + " is not a recognized OS. The Build is invalid.");
					} } }
				default:
					throw new Exception(theOSAsString + " is only valid when the Audience is set to 'Commercial'. The Build is invalid.");
			}
		}
		
		public Helper.enumBrand Branding {
			set {
				_Branding = value;
			}
			get {
				return _Branding;
			}
		}

		/// <summary>
		/// Mirrors GetOSFromString for a Consumer audience; "Dual" maps to DualBranded, and
		/// unrecognized text or any other audience throws.
		/// </summary>
		public static Helper.enumBrand GetBrandingFromString(Helper.enumAudience theAudience, string theBrandingAsString) {
			switch(theAudience) {
					// Consumer only
				case Helper.enumAudience.Consumer:
					if(string.Compare(theBrandingAsString, "HP", true) == 0) {
						return Helper.enumBrand.HP;
					} else { if(string.Compare(theBrandingAsString, "Compaq", true) == 0) {
						return Helper.enumBrand.Compaq;
					} else { if(string.Compare(theBrandingAsString, "Dual", true) == 0) {
						return Helper.enumBrand.DualBranded;
					} else {
						throw new Exception(theBrandingAsString + " is not a recognized Brand. The Build is invalid.");
					} } }
				default:
					throw new Exception(theBrandingAsString + " is only valid when the Audience is set to 'Consumer'. The Build is invalid.");
			}
		}

		public string DocID {
			set {
				_DocID = value;
			}
			get {
				return _DocID;
			}
		}

		#endregion
	}
}
