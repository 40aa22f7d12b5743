/*
 * Describes one node of a documentation tree: its text attributes, a type, the document ids it
 * applies to and its child nodes. The XmlSerializer attributes write the scalar properties as XML
 * attributes and the two lists as arrays, so a node and its children can be written and read by
 * XmlSerializer.
 */
namespace IXVEVO.Doc {
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;

	/// <summary>
	/// Represents an document leaf of a documentation structure in an array of nodes
	/// </summary>
	[Serializable]
	public class DocumentNode {
		#region Data Members

		private string					_category;
		private string					_name;
		private string					_description;
		private string					_keywords;

		private List<DocumentID>		_DocIDs;
		private DocumentType			_type;

		private List<DocumentNode>		_nodes;

		#endregion

		#region Methods
		/// <summary>
		/// Case-insensitive; "Xml" maps to the cheetah type. Unrecognized text returns false and
		/// leaves the current type unchanged.
		/// </summary>
		public bool SetEntryTypeFromString(string theEntryTypeAsString) {
			if(string.Compare(theEntryTypeAsString, "Category", true) == 0) {
				_type =  DocumentType.category;
			} else { if(string.Compare(theEntryTypeAsString, "Xml", true) == 0) {
				_type = DocumentType.cheetah;
			} else { if(string.Compare(theEntryTypeAsString, "Pdf", true) == 0) {
				_type = DocumentType.pdf;
			} else {
				return false;
			}}}

			return true;
		}
		
		/// <summary>
		/// Both lists start empty, so children and ids can be added without a null check; the
		/// setters can still replace them.
		/// </summary>
		public DocumentNode() {
			_nodes					= new List<DocumentNode>();
			_DocIDs					= new List<DocumentID>();
		}

		#endregion

		#region Properties

		[XmlAttribute]
		public string Category {
			set {
				_category = value;
			}
			get {
				return _category;
			}
		}
		
		[XmlAttribute]
		public DocumentType Type {
			set {
				_type = value;
			}
			get {
				return _type;
			}
		}

		[XmlAttribute]
		public string Name {
			set {
				_name = value;
			}
			get {
				return _name;
			}
		}

		[XmlAttribute]
		public string Description {
			set {
				_description = value;
			}
			get {
				return _description;
			}
		}

		[XmlAttribute]
		public string Keywords {
			set {
				_keywords = value;
			}
			get {
				return _keywords;
			}
		}


		[XmlArray]
		public List<DocumentID> DocIDs {
			set {
				_DocIDs = value;
			}
			get {
				return _DocIDs;
			}
		}

		[XmlArray]
		public List<DocumentNode> Nodes {
			set {
				_nodes = value;
			}
			get {
				return _nodes;
			}
		}

		#endregion
	}
}
