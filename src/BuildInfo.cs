/*
 * Reads a documentation build list from the "User Guides" sheet of an Excel workbook and turns it
 * into a table of contents, lists of guide and PDF document IDs, and strings to translate. Load
 * opens the workbook and checks the Branding/OS header cells against the selected audience. It
 * then walks the rows of the BuildInfo named range, turning each row into a DocumentNode through
 * BuildDocumentNode and inserting it by its category path. BuildDocumentNode also fills the shared
 * ID and translation lists and logs minor problems to errors. The public properties return copies
 * of these lists and are meant to be read after Load.
 */
using System;
using System.Collections.Generic;
using Taramon.Exceller;
using System.IO;
using Microsoft.Office.Interop.Excel;

namespace IXVEVO.Doc
{
    public class BuildInfo
    {
        private DocViewerTableOfContents tableOfContents = null;
        /// <summary>
        /// These lists stay null until Load gets past the named-range lookup, so reading the
        /// properties that copy them before that throws a NullReferenceException.
        /// </summary>
        private System.Collections.Generic.List<string> cheetahEntries = null;
        private System.Collections.Generic.List<string> pdfEntries = null;
        private System.Collections.Generic.List<string> translationStrings = null;

        /// <summary>
        /// Created up front so Errors can be read before any Load. Load replaces it with a fresh
        /// list after a successful named-range lookup, which discards messages from earlier loads.
        /// </summary>
        private System.Collections.Generic.List<string> errors = new List<string>();

        public BuildInfo()
        {

        }

        /// <summary>
        /// Returns false when the Branding/OS header check fails or any row throws, with the reason
        /// in Errors. Throws when the workbook cannot be opened or lacks the "User Guides" sheet or
        /// the BuildInfo named range, and in that case the workbook is disposed first.
        /// </summary>
        public bool Load(FileInfo fileName)
        {
            // Each exit path below disposes the ExcelManager before leaving: the two catch blocks
            // do so before rethrowing, and the final call does so after the row loop.
            ExcelManager em = new ExcelManager();
            try
            {
                em.Open(fileName.FullName);

                em.ActivateSheet("User Guides");
            }
            catch
            {
                em.Dispose();
                throw;
            }
            // Stays true unless the header check fails or a row throws. Problems that a row only
            // logs, such as a missing Mouse_Over or an unknown entry type, do not change it.
            bool retVal = true;  

            Range buildInfoRange;
            try
            {
                buildInfoRange = em.GetNamedRange("BuildInfo", Category.Worksheet);
            }
            catch
            {
                em.Dispose();
                errors.Add("The taxonomy file is in " +
                    "an invalid format. Please get the newest " +
                    "template version.");
                throw new Exception("The taxonomy file is in " +
                    "an invalid format. Please get the newest " +
                    "template version.");
            }

            // All result lists are recreated here, so a second Load on the same instance starts
            // from empty instead of appending to the previous results.
            tableOfContents = new DocViewerTableOfContents();
            cheetahEntries = new System.Collections.Generic.List<string>();
            pdfEntries = new System.Collections.Generic.List<string>();
            translationStrings = new System.Collections.Generic.List<string>();
            errors = new List<string>();

            // i is the row's 0-based position within the BuildInfo range. 0 is the header, and
            // data rows start at 1, which BuildDocumentNode reports as row i + 1 in its messages.
            DocumentNode node = null;
            int i = 0;
            try
            {
                //get the header row
                Range headerRow = buildInfoRange.get_Range("C1", "F1").EntireRow;

                // The SelectedAudience cell holds the audience text. It decides whether the header
                // cells name operating systems (Commercial) or brandings (Consumer).
                Range theSelectedAudience = em.GetNamedRange("SelectedAudience", Category.Worksheet);
                // headerRow is an entire sheet row, so C1:F1 here are the four sheet cells C to F
                // of the header row. BuildDocumentNode reads the same column letters of each data
                // row as document IDs.
                Microsoft.Office.Interop.Excel.Range headerRange = headerRow.get_Range("C1", "F1");

                // The header check runs before any row is read. A duplicate OS or Branding
                // therefore stops the whole load, with its message already in errors and an empty
                // table of contents.
                if (CheckBrandingAndOSSettings(theSelectedAudience, headerRange) == false)
                {
                    retVal = false;
                }
                else
                {
                    foreach (Range row in buildInfoRange.Rows)
                    {
                        //first row is just header for the table
                        if (i < 1)
                        {
                            i++;
                            continue;
                        }
                        //stop at the end of the range
                        if (i >= buildInfoRange.Rows.Count)
                            break;

                        // Exceptions from BuildDocumentNode are not caught per row. The first bad
                        // row ends the loop, and the rows inserted before it stay in the table of
                        // contents.
                        node = BuildDocumentNode(theSelectedAudience, row, headerRow, i);

                        //an empty row ends the entries
                        if (node == null)
                            break;

                        // Insert places the node under its category path and creates missing
                        // category nodes. A failure there throws and ends the load like a bad row.
                        tableOfContents.Insert(node);

                        i++;
                    }
                }
            }
            catch(Exception e)
            {
                // Only the message is kept; the exception type and stack trace are dropped.
                errors.Add(e.Message);
                retVal = false;
            }

            //close up shop
            em.Dispose();
            return retVal;
        }

        /// <summary>
        /// Each read returns a new array copy, so callers cannot change the internal list through
        /// it.
        /// </summary>
        public string[] CheetahEntries
        {
            get
            {
                return cheetahEntries.ToArray();
            }
        }

        public string[] TranslationStrings
        {
            get
            {
                return translationStrings.ToArray();
            }
        }

        public string[] PdfEntries
        {
            get
            {
                return pdfEntries.ToArray();
            }
        }

        /// <summary>
        /// For a Commercial audience, each non-empty header cell must name a distinct OS; for
        /// Consumer, a distinct Branding. Any other audience fails on the first non-empty cell. Any
        /// exception raised while reading or parsing is caught, added to errors, and reported as
        /// false. Example: for Commercial, headers "A", "B", "A" stop at the third cell with the
        /// 'already used' message.
        /// </summary>
        private bool CheckBrandingAndOSSettings(Microsoft.Office.Interop.Excel.Range theSelectedAudienceRange, Microsoft.Office.Interop.Excel.Range theBrandingOSRange)
        {
            System.Collections.Generic.List<Helper.enumBrand> theActualBrandingUsed = new List<Helper.enumBrand>();
            System.Collections.Generic.List<Helper.enumOS> theActualOSUsed = new List<Helper.enumOS>();

            try
            {
                // The cast assumes the cell holds text. A numeric cell makes the cast throw, which
                // is reported like any other failure.
                String selectedAudienceStr = (System.String)theSelectedAudienceRange.Value2;
                Helper.enumAudience selectedAudience = DocumentID.GetAudienceFromString(selectedAudienceStr);

                foreach (Microsoft.Office.Interop.Excel.Range theCell in theBrandingOSRange.Cells)
                {
                    // Blank header cells are skipped here, so gaps among columns C to F pass this
                    // check.
                    if (theCell.Value2 != null && ((String)theCell.Value2) != "")
                    {
                        if (selectedAudience == Helper.enumAudience.Commercial)
                        {
                            Helper.enumOS theActualOS = DocumentID.GetOSFromString(selectedAudience, (String)theCell.Value2);
                            // Duplicates are compared by parsed enum value, so two spellings that
                            // parse to the same OS count as the same entry.
                            if (theActualOSUsed.Contains(theActualOS) == false)
                            {
                                theActualOSUsed.Add(theActualOS);
                            }
                            else
                            {
                                throw new Exception("The OS '" + theCell.Value2 + "' is already used. Multiple uses of the same OS are invalid.");
                            }
                        }
                        else if (selectedAudience == Helper.enumAudience.Consumer)
                        {
                            Helper.enumBrand theActualBranding = DocumentID.GetBrandingFromString(selectedAudience, (String)theCell.Value2);
                            if (theActualBrandingUsed.Contains(theActualBranding) == false)
                            {
                                theActualBrandingUsed.Add(theActualBranding);
                            }
                            else
                            {
                                throw new Exception("The Branding '" + theCell.Value2 + "' is already used. Multiple uses of the same Branding are invalid.");
                            }

                        }
                        else
                        {
                            throw new Exception("Invalid Branding/OS field for the selected audience. But it should've been caught inside");
                        }
                    }
                }


            }
            catch (Exception e)
            {
                errors.Add(e.Message);
                return false;
            }
            return true;
        }

        public string[] Errors
        {
            get
            {
                return errors.ToArray();

            }
        }

        /// <summary>
        /// Builds one DocumentNode from a data row, or returns null for a blank row. Fields come
        /// from fixed columns of the row: A Category, B Entry Type, G Title, H Mouse_Over, I
        /// Keywords, and one document ID per Branding/OS header from C onward. Missing required
        /// fields throw, and each try block rewraps failures with its own message. Softer problems
        /// go to errors, and the node is still returned.
        /// </summary>
        private DocumentNode BuildDocumentNode(Range theAudience, Range theBuildInfoRow, Range theBrandingOSRange, int rowIndex)
        {
            DocumentNode node = new DocumentNode();

            try
            {
                //an empty row has no title, category or type
                if (theBuildInfoRow.get_Range("G1", "G1").Value2 == null &&
                    theBuildInfoRow.get_Range("A1", "A1").Value2 == null &&
                    theBuildInfoRow.get_Range("B1", "B1").Value2 == null)
                    return null;
            }
            catch
            {
                // Reading the three cells failed, which is reported differently from a row that is
                // merely blank.
                throw new Exception("Row contains invalid fields");
            }

            try
            {
                //Title
                if (theBuildInfoRow.get_Range("G1", "G1").Value2 != null)
                {
                    // Values are converted with ToString and trimmed, so numeric cells are
                    // accepted as text.
                    node.Name = theBuildInfoRow.get_Range("G1", "G1").Value2.ToString().Trim();
                }
                else
                {
                    throw new Exception("Could not read 'Title' column");
                }

                //Mouse_Over
                if (theBuildInfoRow.get_Range("H1", "H1").Value2 != null)
                    node.Description = theBuildInfoRow.get_Range("H1", "H1").Value2.ToString().Trim();

                //Keywords
                if (theBuildInfoRow.get_Range("I1", "I1").Value2 != null)
                    node.Keywords = theBuildInfoRow.get_Range("I1", "I1").Value2.ToString().Trim();

                //Category
                if (theBuildInfoRow.get_Range("A1", "A1").Value2 != null)
                {
                    node.Category = theBuildInfoRow.get_Range("A1", "A1").Value2.ToString().Trim();
                }
                else
                {
                    throw new Exception("Could not read 'Category' column");
                }
            }
            catch (Exception)
            {
                // Rethrows so the specific 'Could not read' messages above reach Load unchanged.
                throw;
            }
            catch
            {
                throw new Exception("Row contains invalid data");
            }

            try
            {
                //Set the Document IDs
                for (int columnIndex = 0; columnIndex < theBrandingOSRange.Columns.Count; columnIndex++)
                {
                    // Stays empty when reading the header cell throws, which then ends the column
                    // loop like a blank header.
                    string brandingOS = "";
                    // Maps the 0-based column index to a letter starting at C: 0 gives 'C' and 3
                    // gives 'F'. The loop runs for the header range's column count, which is four
                    // for C1:F1.
                    string column = Convert.ToString(Convert.ToChar(columnIndex + Convert.ToInt32('C')));

                    try
                    {
                        brandingOS = theBrandingOSRange.get_Range(column + "1", column + "1").Value2.ToString().Trim();
                    }
                    catch
                    {
                        //an empty header cell leaves the Branding/OS empty
                    }

                    // The first empty header ends the scan, so columns after a gap are never read,
                    // even though CheckBrandingAndOSSettings skips such gaps.
                    if (brandingOS.Length != 0)
                    {
                        DocumentID docID = new DocumentID();

                        // The audience is parsed again for every column. Commercial rows tag the
                        // ID with an OS, and any other audience tags it with a Branding.
                        docID.Audience = DocumentID.GetAudienceFromString((String)theAudience.Value2);

                        if (Helper.enumAudience.Commercial == DocumentID.GetAudienceFromString((String)theAudience.Value2))
                            docID.OS = DocumentID.GetOSFromString(docID.Audience, brandingOS);
                        else
                            docID.Branding = DocumentID.GetBrandingFromString(docID.Audience, brandingOS);

                        // Every column with a header needs a value in each data row. An empty cell
                        // has a null Value2, so ToString throws, and the catch below reports an
                        // unreadable 'Entry' column. After trimming, one leading lowercase 'p' is
                        // removed: " p1234 " becomes "1234".
                        docID.DocID = RemoveLeadingP(theBuildInfoRow.get_Range(column + "1", column + "1").Value2.ToString().Trim());

                        //allow shared ids (and filter them out of the actual list)
                        if (docID.DocID.Length > 0 && !node.DocIDs.Contains(docID))
                            node.DocIDs.Add(docID);
                    }
                    //and break if we get to the end
                    else
                        break;
                }

                //check for sharing
                string docIDForMatching = "";
                // An ID spelled "shared", in any letter case, takes the value of the last
                // non-shared ID; for example, "1234", "shared" becomes "1234", "1234". With
                // "1234", "5678", "shared", the comparison against "5678" throws, and the catch
                // below replaces that message with the 'Entry' column message. If every ID is
                // "shared", all of them become empty.
                bool hasSharedOption = false;
                foreach (DocumentID id in node.DocIDs)
                {
                    //already found a shared doc
                    if (string.Compare(id.DocID, "shared", true) == 0)
                        hasSharedOption = true;
                    else
                        docIDForMatching = id.DocID;
                }

                //if it has a shared option, reassign all of the ids
                if (hasSharedOption)
                {
                    foreach (DocumentID id in node.DocIDs)
                    {
                        if (string.Compare(id.DocID, "shared", true) == 0)
                            id.DocID = docIDForMatching;
                        else if (string.Compare(id.DocID, docIDForMatching, true) != 0)
                        {
                            throw new Exception("Documents must be shared for all platforms. Invalid sharing indicated in " + node.Name);
                        }
                    }
                }



            }
            catch
            {
                throw new Exception("Could not read 'Entry' column for row " + (rowIndex + 1));
            }

            try
            {
                // Column B holds the entry type. A blank B cell throws here, and the catch below
                // reports it with the 'Category' column message.
                String str = theBuildInfoRow.get_Range("B1", "B1").Value2.ToString().Trim();
                // An unrecognised type is only logged; the node is still returned to Load and
                // inserted.
                if (node.SetEntryTypeFromString(str) == false)
                {
                    errors.Add("Entry Type not defined: " + node.Name);
                }
                else
                {
                    DocumentType type = node.Type;

                    // Each type feeds different lists. Category titles and Mouse_Over go to
                    // translationStrings, and cheetah IDs go to cheetahEntries. A pdf entry adds
                    // its Mouse_Over, Keywords and title to translationStrings and its IDs to
                    // pdfEntries. A missing Mouse_Over or Keywords is logged without stopping the
                    // row.
                    switch (type)
                    {
                        case DocumentType.category:
                            if (node.Description == null || node.Description == "")
                            {
                                errors.Add("Mouse_Over is missing: " + node.Name);
                            }
                            else
                            {
                                AddTranslationString(node.Description);
                            }

                            if (node.Name != "")
                            {
                                AddTranslationString(node.Name);
                            }
                            break;

                        case DocumentType.cheetah:
                            // Each ID is added once across all rows, in first-seen order, so IDs
                            // collapsed by the sharing step appear only once.
                            foreach (DocumentID id in node.DocIDs)
                            {
                                if (cheetahEntries.Contains(id.DocID) == false)
                                    cheetahEntries.Add(id.DocID);
                            }
                            break;

                        case DocumentType.pdf:
                            if (node.Description == null || node.Description == "")
                            {
                                errors.Add("Mouse_Over is missing: " + node.Name);
                            }
                            else
                            {
                                AddTranslationString(node.Description);
                            }

                            if (node.Keywords == null || node.Keywords == "")
                            {
                                errors.Add("Keywords is missing: " + node.Name);
                            }
                            else
                            {
                                AddTranslationString(node.Keywords);
                            }
                            if (node.Name == null || node.Name != "")
                            {
                                AddTranslationString(node.Name);
                            }
                            foreach (DocumentID id in node.DocIDs)
                            {
                                if (pdfEntries.Contains(id.DocID) == false)
                                    pdfEntries.Add(id.DocID);
                            }
                            break;

                        default:
                            errors.Add("Entry Type not defined: " + node.Name);
                            break;
                    }
                }
            }
            catch
            {
                throw new Exception("Could not read 'Category' column for '" + node.Name + "' on row " + (rowIndex + 1));
            }
            return node;

        }

        /// <summary>
        /// Splits on commas without trimming, drops empty pieces, and adds each new piece once. For
        /// example, "Setup,, Help" adds "Setup" and " Help" with its leading space.
        /// </summary>
        private void AddTranslationString(string str)
        {

            string[] entries = str.Split(",".ToCharArray(),
                StringSplitOptions.RemoveEmptyEntries);
            foreach (string entry in entries)
            {
                if (translationStrings.Contains(entry) == false)
                    translationStrings.Add(entry);
            }
        }

        /// <summary>
        /// Null until Load creates it; it holds the category tree built by Insert.
        /// </summary>
        public DocViewerTableOfContents TableOfContents
        {
            get
            {
                return tableOfContents;

            }
        }

        /// <summary>
        /// Removes only a single lowercase 'p' at the start: "p0123" becomes "0123", and "P0123" is
        /// unchanged. Reading the first character requires a non-empty string.
        /// </summary>
        private static string RemoveLeadingP(string entry)
        {
            if (entry[0] == 'p')
                entry = entry.Substring(1);
            return entry;
        }
    }
}
