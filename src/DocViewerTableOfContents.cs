/*
 * Holds the documentation tree of DocumentNode objects and the operations that build, store and
 * display it. Insert places entries along their slash-separated category path. Files are read and
 * written as Unicode XML, and loading into a non-empty tree merges nodes by name. BuildTOC
 * translates titles, builds one keyword index and one subtree per on-disk help guide for this
 * machine's brand and OS, then grafts those subtrees onto the matching guide nodes. A Translator
 * must be supplied before BuildTOC, since every guide lookup reads its languages.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace IXVEVO.Doc
{

    public class DocViewerTableOfContents
    {
        /// <summary>
        /// The root list. The constructors and Load(List) keep the caller's list instance instead
        /// of copying it, so changes made through either reference are shared.
        /// </summary>
        private List<DocumentNode> _nodes;
        private Translator _translator = null;
        /// <summary>
        /// Guide subtrees read from htmltoc.hhc files. BuildTOC recreates this list at its start
        /// and consumes it in its merge loop.
        /// </summary>
        private List<DocumentNode> _cheetahNodes;

        /// <summary>
        /// Null until the first guide index is read. BuildTOC does not reset it, so a second
        /// BuildTOC merges the indexes again into the existing one.
        /// </summary>
        private CheetahIndex _cheetahIndexes = null;

        public CheetahIndex CheetaIndexes
        {
            get
            {
                return _cheetahIndexes;

            }
        }

        /// <summary>
        /// Write-only. It must be set, here or through a constructor, before BuildTOC, which reads
        /// its languages and translations.
        /// </summary>
        public Translator Translator
        {
            set
            {
                _translator = value;
            }
        }

        public List<DocumentNode> Nodes
        {
            get
            {
                return _nodes;
            }
        }


        #region Constructors

        public DocViewerTableOfContents(List<DocumentNode> nodes, Translator translator)
        {
            _nodes = nodes;
            _translator = translator;
        }

        /// <summary>
        /// Leaves the translator null, so Translator has to be set before BuildTOC.
        /// </summary>
        public DocViewerTableOfContents(List<DocumentNode> nodes)
        {
            _nodes = nodes;
        }

        public DocViewerTableOfContents(Translator translator) :
            this(new List<DocumentNode>(), translator)
        {
        }

        public DocViewerTableOfContents() :
            this(new List<DocumentNode>())
        {
        }

        #endregion

        /// <summary>
        /// Reads a Unicode XML list of nodes, the same format Save writes. An empty tree takes the
        /// loaded top-level nodes as they are; otherwise each one is merged by name through
        /// MergeTOC, so loading several files combines their categories.
        /// </summary>
        public void Load(string fileName)
        {
            List<DocumentNode> nodes;

            using (StreamReader sr = new StreamReader(fileName, Encoding.Unicode))
            {

                XmlSerializer ser = new XmlSerializer(typeof(List<DocumentNode>));

                nodes = ser.Deserialize(sr) as List<DocumentNode>;

                if (_nodes.Count == 0)
                {
                    _nodes.AddRange(nodes);
                }
                else
                {
                    foreach (DocumentNode node in nodes)
                    {
                        MergeTOC(_nodes, node);
                    }
                }
            }
        }

        /// <summary>
        /// Empties the list in place instead of replacing it, so anything holding the Nodes list
        /// sees it cleared.
        /// </summary>
        public void Clear()
        {
            if (_nodes.Count > 0)
            {
                _nodes.RemoveRange(0, _nodes.Count);
            }
        }

        /// <summary>
        /// The order matters. Titles are translated first, then the index is built, then
        /// CreateCheetah fills _cheetahNodes, which the final loop grafts onto the tree. Both guide
        /// passes find folders through the translator's languages, so a translator must be set.
        /// </summary>
        public void BuildTOC()
        {
            _cheetahNodes = new List<DocumentNode>();
            Translate(_nodes);
            CreateCheetahIndex(_nodes);
            CreateCheetah(_nodes);

            foreach (DocumentNode node in _cheetahNodes)
            {
                try
                {
                    MergeCheetah(_nodes, node);
                }
                catch (Exception)
                {
                    //ignore Cheetah index exceptions
                    //for example if a document is not shared and does not
                    //have an index file
                }
            }
        }

        #region Searching
        /// <summary>
        /// Searches depth-first beneath each top-level node and returns the first node whose
        /// DocumentID exactly matches id, case-sensitively; otherwise it returns null. Only
        /// descendants are compared, because FindNode checks the children of the node it is given.
        /// </summary>
        public DocumentNode this[string id]
        {
            get
            {
                foreach (DocumentNode node in _nodes)
                {
                    DocumentNode temp = FindNode(node, id);
                    if (temp != null)
                        return temp;
                }
                return null;
            }
        }



        /// <summary>
        /// Merges by exact Name at each level. A node with a matching name keeps its own fields,
        /// and the incoming children are merged into its children recursively. An unmatched node is
        /// appended whole. Example: existing Guides[A] merged with incoming Guides[B] gives
        /// Guides[A, B].
        /// </summary>
        private void MergeTOC(List<DocumentNode> nodes, DocumentNode nodeToMerge)
        {
            int i = 0;
            DocumentNode currNode = null;

            for (i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].Name == nodeToMerge.Name)
                {
                    currNode = nodes[i];
                    break;
                }
            }

            // i equals nodes.Count only when the loop above found no match.
            if (i < nodes.Count)
            {
                foreach (DocumentNode node in nodeToMerge.Nodes)
                {
                    MergeTOC(currNode.Nodes, node);
                }
            }
            else
            {
                nodes.Add(nodeToMerge);
            }

        }

        private DocumentNode FindNode(DocumentNode node, string id)
        {
            //base case
            if (node.Nodes.Count == 0)
                return null;
            // Checks each child's IDs before descending into that child, so within a branch a
            // match nearer the top wins over deeper ones.
            foreach (DocumentNode n in node.Nodes)
            {
                foreach (DocumentID docID in n.DocIDs)
                {
                    if (docID.DocID == id)
                        return n;
                }
                DocumentNode temp = FindNode(n, id);
                if (temp != null)
                    return temp;
            }

            return null;
        }

        #endregion

        #region Save, Load
        /// <summary>
        /// Replaces the tree with the given list without merging, unlike Load(string).
        /// </summary>
        public void Load(List<DocumentNode> nodes)
        {
            _nodes = nodes;
        }

        /// <summary>
        /// Overwrites the file with Unicode XML, the encoding that Load(string) expects.
        /// </summary>
        public void Save(string fileName)
        {
            using (System.IO.StreamWriter wr = new System.IO.StreamWriter(fileName, false, System.Text.Encoding.Unicode))
            {
                XmlSerializer ser = new XmlSerializer(typeof(List<DocumentNode>));
                ser.Serialize(wr, _nodes);
            }

        }
        #endregion

        #region Insert

        /// <summary>
        /// Main insert method for building the table of contents
        /// </summary>
        public void Insert(DocumentNode node)
        {
            //build the parent category heirarchy
            Queue<string> categoryQueue = new Queue<string>(node.Category.Split("/".ToCharArray()));

            // The first path segment is not created as a node; it only seeds the Category text of
            // the categories created below it. Example: "Guides/Printers/Laser" creates a
            // top-level "Printers" (Category "Guides") holding "Laser" (Category
            // "Guides/Printers"), and the node is added inside "Laser". A single segment such as
            // "Guides" adds the node at the top level.
            string parentCategory = categoryQueue.Dequeue();
            try
            {
                InsertNode(_nodes, categoryQueue, node, parentCategory);
            }
            catch
            {
                // Any failure during insertion is reported with this message in place of the
                // original one.
                throw new Exception(node.Category + " not found");
            }
        }

        /// <summary>
        /// Consumes categoryQueue one segment at a time, and when it is empty appends the node to
        /// the current list. A missing segment is created as a category node, and the call repeats
        /// on the same list, which then finds that node and descends into it.
        /// </summary>
        private static void InsertNode(List<DocumentNode> nodes, Queue<string> categoryQueue, DocumentNode nodeToAdd, string parentCategory)
        {
            if (categoryQueue.Count == 0)
            {
                nodes.Add(nodeToAdd);
                return;
            }

            string currCategory = categoryQueue.Peek();

            int i = 0;
            for (i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].Name == currCategory)
                {
                    break;
                }
            }
            //found it
            if (i < nodes.Count)
            {
                parentCategory = parentCategory + "/" + categoryQueue.Dequeue();
                InsertNode(nodes[i].Nodes, categoryQueue, nodeToAdd, parentCategory);
            }
            //not found, create subdirectory
            else
            {
                DocumentNode newNode = new DocumentNode();
                newNode.Name = currCategory;
                newNode.Category = parentCategory;
                newNode.Type = DocumentType.category;
                nodes.Add(newNode);
                InsertNode(nodes, categoryQueue, nodeToAdd, parentCategory);
            }

        }
        #endregion



        /// <summary>
        /// Produces WinForms TreeNodes that mirror the tree. Each one is tagged with its
        /// DocumentNode, so a selected tree node leads back to its document.
        /// </summary>
        public TreeNode[] ToTreeNodeArray()
        {
            return GetTreeNodeArray(_nodes.ToArray());
        }

        private TreeNode[] GetTreeNodeArray(DocumentNode[] docNodes)
        {
            List<TreeNode> tn = new List<TreeNode>(docNodes.Length);

            foreach (DocumentNode docNode in docNodes)
            {
                // Decodes "&amp;" from the XML text so that titles display a plain ampersand.
                TreeNode treeNode = new TreeNode(docNode.Name.Replace("&amp;","&"),
                    GetTreeNodeArray(docNode.Nodes.ToArray()));
                treeNode.Tag = docNode;
                // An empty Mouse_Over falls back to the title as the tooltip.
                if (docNode.Description == "")
                    treeNode.ToolTipText = treeNode.Text;
                else
                    treeNode.ToolTipText = docNode.Description;
                tn.Add(treeNode);
            }

            return tn.ToArray();
        }

        /// <summary>
        /// Walks the IDs in order and returns the first one accepted for this machine's brand and
        /// OS, held in the static m_Brand and m_OS. Returns an empty string when none is accepted.
        /// </summary>
        public string GetNodeDocIDForCurrentSystem(DocumentNode theDocNode)
        {
            foreach (DocumentID docID in theDocNode.DocIDs)
            {
                if ((docID.OS == m_OS) && 
                    (docID.Branding | m_Brand) != 0 )
                {
                    return docID.DocID;
                }
                else if ((docID.Branding & m_Brand) != 0)
                {
                    return docID.DocID;
                }

            }
            return "";
        }

        /// <summary>
        /// Creates a local database of cheetah files from within the current tree structure
        /// </summary>
        private void CreateCheetah(List<DocumentNode> nodes)
        {
            string currID;

            foreach (DocumentNode node in nodes)
            {

                // Only cheetah and category nodes are visited, so pdf nodes and their children are
                // skipped.
                if (node.Type == DocumentType.cheetah)
                {
                    currID= GetNodeDocIDForCurrentSystem(node);

                    Entry dirEntry =
                        new Entry(currID, _translator.PrimaryLanguage, _translator.SecondaryLanguage);
                    // An empty LangDir means there is no folder for the current languages. The
                    // guide is skipped here, and CreateCheetahIndex shows a message for the same
                    // case.
                    if (dirEntry.LangDir != "")
                    {
                        DirectoryInfo LangDir = new DirectoryInfo(dirEntry.LangDir);

                        //support non-shared folders at root ID level
                        if (!LangDir.Exists)
                        {
                            CreateCheetah(node.Nodes);

                        }

                        else
                        {
                            // The subtree comes from htmltoc.hhc inside the language folder. It is
                            // given an ID for this machine's brand and OS, so MergeCheetah can
                            // match it to the guide node with the same ID.
                            CheetahTableOfContents cttoc =
                                new CheetahTableOfContents(currID, LangDir.FullName + @"\htmltoc.hhc");
                            DocumentNode cheetahNode = cttoc.Node;

                            if (cheetahNode.DocIDs == null)
                                cheetahNode.DocIDs = new List<DocumentID>();
                            DocumentID docID = new DocumentID();
                            docID.Branding = m_Brand; docID.OS = m_OS; docID.DocID = currID;
                            cheetahNode.DocIDs.Add(docID);
                            cheetahNode.Type = DocumentType.cheetah;
                            cheetahNode.Category = node.Category;
                            _cheetahNodes.Add(cheetahNode);
                        }
                    }
                }
                else if (node.Type == DocumentType.category)
                {
                    CreateCheetah(node.Nodes);
                }
            }
        }

        /// <summary>
        /// Finds all cheetah indexes and merges them into a single index that is local (using relative pathnames).
        /// It creates a new member variable.
        /// </summary>
        private void CreateCheetahIndex(List<DocumentNode> nodes)
        {

            string currID;


            foreach (DocumentNode node in nodes)
            {
                if (node.Type == DocumentType.cheetah)
                {
                    currID = GetNodeDocIDForCurrentSystem(node);

                    Entry dirEntry =
                        new Entry(currID, _translator.PrimaryLanguage, _translator.SecondaryLanguage);

                    if (dirEntry.LangDir != "")
                    {
                        DirectoryInfo LangDir =
                            new DirectoryInfo(dirEntry.LangDir);

                        if (!LangDir.Exists)
                        {
                            CreateCheetahIndex(node.Nodes);
                        }
                        else if (_cheetahIndexes == null)
                        {
                            // The first index read becomes the shared index, and later htmlix.hhk
                            // files are merged into it.
                            _cheetahIndexes =
                                CheetahIndex.GetCheetahIndex(LangDir.FullName + @"\htmlix.hhk", currID);
                        }
                        else
                        {
                            CheetahIndex newIndexes =
                                CheetahIndex.GetCheetahIndex(LangDir.FullName + @"\htmlix.hhk", currID);

                            CheetahIndex.Merge(_cheetahIndexes, newIndexes);
                        }
                    }
                    else
                    {
                        // Shown for each guide that has no folder in the primary language;
                        // processing then continues with the next node.
                        MessageBox.Show("Guide '" + node.Name + "' does not contain a guide for " + _translator.PrimaryLanguage + ".");
                    }
                }
                else if (node.Type == DocumentType.category)
                {
                    CreateCheetahIndex(node.Nodes);
                }
                else if (node.Type == DocumentType.pdf && _cheetahIndexes != null)
                {
                    KeyReference keyRef;
                    keyRef.File = node.Category;
                    keyRef.ID = GetNodeDocIDForCurrentSystem(node);
                    CheetahIndex.Add(_cheetahIndexes, node.Keywords.ToLower(), keyRef);
                }
            }
        }

        /// <summary>
        /// Walks depth-first through non-cheetah nodes, looking for a cheetah node that shares any
        /// DocID with nodeToAdd. On a match, that node takes the subtree's title and gets its
        /// children appended. The return ends only the current list; callers further up keep
        /// scanning their remaining siblings, so matching nodes in other branches can receive the
        /// same children. Cheetah nodes are never descended into.
        /// </summary>
        private static void MergeCheetah(List<DocumentNode> nodes, DocumentNode nodeToAdd)
        {
            foreach (DocumentNode node in nodes)
            {
                //only compare cheetah nodes
                if (node.Type == DocumentType.cheetah)
                {
                    foreach (DocumentID docID in node.DocIDs)
                    {
                        foreach (DocumentID addDocID in nodeToAdd.DocIDs)
                        {
                            if (docID.DocID == addDocID.DocID)
                            {
                                node.Name = nodeToAdd.Name;
                                foreach (DocumentNode cheetahNode in nodeToAdd.Nodes)
                                {
                                    node.Nodes.Add(cheetahNode);
                                }

                                return;
                            }
                        }
                    }
                }
                else
                {
                    MergeCheetah(node.Nodes, nodeToAdd);
                }
            }

        }

        /// <summary>
        /// This looks up the translation for the Name and Mouse_Over fields
        /// </summary>
        private void Translate(List<DocumentNode> nodes)
        {
            // Only category and pdf nodes are translated and recursed into. Cheetah nodes keep
            // their text, and a matched one later takes its title from the guide file in
            // MergeCheetah.
            foreach (DocumentNode node in nodes)
            {
                if (node.Type == DocumentType.category ||
                    node.Type == DocumentType.pdf)
                {
                    node.Name = _translator[node.Name];
                    node.Description = _translator[node.Description];
                    Translate(node.Nodes);
                }
            }
        }



        /// <summary>
        /// Read once when the class is first used and shared by all instances. The brand and OS
        /// decide which DocumentID applies on this machine.
        /// </summary>
        private static Helper.enumBrand m_Brand = Helper.GetSystemBrand();
        private static Helper.enumOS m_OS = Helper.GetOS();
    }
}
