/*
 * Maps each supported language code to its display name, and is filled once in the constructor.
 * TranslationXML.Create enumerates these pairs, using each key to name a translation file and each
 * value in its messages.
 */
namespace IXVEVO.Doc {
	using System.Collections.Generic;

	/// <summary>
	/// Summary description for SupportedLanguages.
	/// </summary>
	public class SupportedLanguages: Dictionary<SupportedLcid, string> {
		#region Constructors

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so each language value may appear only once
		/// here. A language missing from this list is not offered to any code that enumerates this
		/// dictionary.
		/// </summary>
		public SupportedLanguages() {
			Add(SupportedLcid.arabic,"Arabic");
			Add(SupportedLcid.bosnian,"Bosnian");
			Add(SupportedLcid.brazilian,"Brazilian");
			Add(SupportedLcid.bulgarian,"Bulgarian");
			Add(SupportedLcid.cambodian,"Cambodian");
			Add(SupportedLcid.chinese_hong_kong,"Chinese_Hong_Kong");
			Add(SupportedLcid.chinese_simplified,"Chinese_Simplified");
			Add(SupportedLcid.chinese_traditional,"Chinese_Traditional");
			Add(SupportedLcid.croatian,"Croatian");
			Add(SupportedLcid.czech,"Czech");
			Add(SupportedLcid.danish,"Danish");
			Add(SupportedLcid.dutch,"Dutch");
			Add(SupportedLcid.english,"English");
			Add(SupportedLcid.estonian,"Estonian");
			Add(SupportedLcid.finnish,"Finnish");
			Add(SupportedLcid.french,"French");
			Add(SupportedLcid.german,"German");
			Add(SupportedLcid.greek,"Greek");
			Add(SupportedLcid.hebrew,"Hebrew");
			Add(SupportedLcid.hungarian,"Hungarian");
			Add(SupportedLcid.indonesian,"Indonesian");
			Add(SupportedLcid.italian,"Italian");
			Add(SupportedLcid.japanese,"Japanese");
			Add(SupportedLcid.korean,"Korean");
			Add(SupportedLcid.latvian,"Latvian");
			Add(SupportedLcid.lithuanian,"Lithuanian");
			Add(SupportedLcid.norwegian,"Norwegian");
			Add(SupportedLcid.polish,"Polish");
			Add(SupportedLcid.portuguese,"Portuguese");
			Add(SupportedLcid.romanian,"Romanian");
			Add(SupportedLcid.russian,"Russian");
			Add(SupportedLcid.serbian,"Serbian");
			Add(SupportedLcid.slovak,"Slovak");
			Add(SupportedLcid.slovenian,"Slovenian");
			Add(SupportedLcid.spanish,"Spanish");
			Add(SupportedLcid.swedish,"Swedish");
			Add(SupportedLcid.thai,"Thai");
			Add(SupportedLcid.turkish,"Turkish");
			Add(SupportedLcid.ukrainian,"Ukrainian");
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Hides the base indexer with a read-only one, so code holding this type cannot assign
		/// entries through it; the setter is still reachable through a base Dictionary reference.
		/// An unknown key throws KeyNotFoundException from the base lookup.
		/// </summary>
		public new string this[SupportedLcid theLCID] {
			get { return base[theLCID]; }
		}

		#endregion Properties
	}
}
