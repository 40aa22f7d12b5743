using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Xml.Serialization;

namespace IXVEVO.Doc
{
  public class CheetahTableOfContents
  {
    /// <summary>
    /// Construct a CheetahTableOfContents object
    /// </summary>
    /// <param name="id">Unique ID for the ToC</param>
    /// <param name="fileName">File that contains the ToC tags</param>
    public CheetahTableOfContents(string id, string fileName)
    {
      _id = id;
      _file = fileName;
      _level = 0;
      // Depth counters indexed by _level; nesting deeper than eight levels of "ul" would run off
      // the array.
      _categoryIndex = new int[9];
      Load(fileName);
    }

    /// <summary>
    /// Get the first node of a TableOfContents (top node is invisible)
    /// </summary>
    public DocumentNode Node
    {
      get { return _node; }
    }

    /// <summary>
    /// Get the unique ID of the TableOfContents
    /// </summary>
    public string ID
    {
      get { return _id; }
    }

    /// <summary>
    /// Load the TableOfContents with a specified file name
    /// </summary>
    /// <param name="fileName">Name of the file to load</param>
    public void Load(string fileName)
    {
      Encoding encoding = Helper.GetEncoding(fileName);
      string text = null;
      using (StreamReader reader = new StreamReader(fileName, encoding))
        text = reader.ReadToEnd();
      // ReadToEnd returns an empty string rather than null for an empty file, so an empty file
      // reaches Parse and yields no tags.
      if (text == null)
        throw new Exception("Table of contents file read fail");

      _tags = CheetahTag.Parse(text);
      // All parsing methods share this single enumerator, so each MoveNext anywhere advances the
      // position for every caller.
      _tagEnumerator = _tags.GetEnumerator();

      _node = CreateTopEntry(text);
    }

    /// <summary>
    /// Attempts to find the category/title out of the HTML
    /// otherwise if not found will return a null so use the default.
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    private string GetUserGuideTitle(string file)
    {
      string name = null;


      // Search all of the text for the category
      try
      {
        // Build Page URL's for display
        Encoding encoding = Helper.GetEncoding(file);
        using (StreamReader reader = new StreamReader(file, encoding))
        {
          // check available
          Regex regex = new Regex("<h2[^>]*>");
          Match m = null;
          String line = null;
          while ((line = reader.ReadLine()) != null)
          {
            m = regex.Match(line);
            if (m.Success)
            {
              // get title name
              int start = line.IndexOf(">", m.Index);
              int end = line.IndexOf("<a", start);
              if (end > 0)
              {
                name = line.Substring(start + 1, end - start - 1);
                break;
              }
            }
          }
        }
      }
      catch
      {
        // Any read failure is treated as "no title", and the caller then keeps the name from the
        // ToC.
        return null;
      }
      return name;
    }

    private void CreateNodeFromCheetahTag(DocumentNode node)
    {
      while (_tagEnumerator.MoveNext())
      {
        CheetahTag step = (CheetahTag)_tagEnumerator.Current;

        switch (step.Name)
        {
          case "ul": // Do moveNext!
            if (step.IsOpen)
            {
              _level++;
              CreateNodeFromCheetahTag(node);
            }
            else
            {
              _categoryIndex[_level] = 0;
              _level--;
              // Return as we have reached the end
              return;
            }
            break;

          case "li":
            if (step.IsOpen) // We now know we have a valid tag - yes thats all
            {
              node = new DocumentNode();
              node.Category = _id;

              // Fixed steps assume the object and two param tags follow directly after "<li>"; a
              // different tag order reads the wrong param.
              _tagEnumerator.MoveNext(); // Move to <object type...>
              step = (CheetahTag)_tagEnumerator.Current;

              _tagEnumerator.MoveNext(); // Move to <param name="Site_Title" value= 

              _tagEnumerator.MoveNext(); // Move to: <param name="Site Title" value="2=1 Size Preference Firmware Update for Enterprise Blade">
              node.Name = ParamValue();

              _tagEnumerator.MoveNext(); // Close object
              continue;
            }
            else // li is closed
              continue;

          default:
            continue;
        }
      }
    }

    private DocumentNode CreateTopEntry(string text)
    {
      //First, we hunt down <ul> <li> which provides the HTML for the "User Guide" title 

      _tagEnumerator.MoveNext(); // Read the <ul> used in the userguide.html file: skip it

      MoveNext();
      // Open <ul> tag
      CheetahTag step = (CheetahTag)_tagEnumerator.Current;
      // Condition only throws for an open non-"ul" tag; a closing tag of any name passes.
      if (step.Name != "ul" && step.IsOpen)
        throw new Exception("First Node: found li, expected ul");
      MoveNext();

      // Open <li> tag
      step = (CheetahTag)_tagEnumerator.Current;
      if (step.Name != "li" && step.IsOpen)
        throw new Exception("Second node: Found ul, expected li");
      DocumentNode node = CreateDocumentNode();


      // Find <h2> instead of opening webpage to read it - does not always work...
      // try here
      string filename = _file.Replace("htmltoc.hhc", "userguide.html");
      string title = GetUserGuideTitle(filename);
      if (title != null)
        node.Name = Helper.ReplaceEscapeCodes(title);


      // Positions the enumerator on the first "ul" or open "li" before CreateSubEntries, which
      // itself calls MoveNext first.
      MoveNext();  // Next thing to Read: <ul><li>                       
      // add toc sub enries
      node.Nodes = CreateSubEntries();

      return node;
    }

    /// <summary>
    /// Move to next tag encoding index where the right tag
    /// type is found: hhc Table of contents either <ul> or <li> 
    /// </summary>
    /// <returns></returns>
    private bool MoveNext()
    {
      while (_tagEnumerator.MoveNext())
      {
        CheetahTag step = (CheetahTag)_tagEnumerator.Current;

        // Closing "ul" is returned so CreateSubEntries can end a nesting level; closing "li" is
        // skipped.
        if (step.Name == "ul" || (step.Name == "li" && step.IsOpen))
          return true;
      }
      return false;
    }

    private List<DocumentNode> CreateSubEntries()
    {
      DocumentNode node = null;
      List<DocumentNode> listnodes = new List<DocumentNode>();
      while (MoveNext())
      {
        CheetahTag step = (CheetahTag)_tagEnumerator.Current;

        // An open "li" starts a sibling; an open "ul" recurses into children of the last sibling;
        // a closing "ul" ends this level.
        if (step.Name == "li")
        {
          node = CreateDocumentNode();
          listnodes.Add(node);
        }
        else if (step.IsOpen)
        {
          // If a "ul" opens before any "li" at this level, node is still null and this throws.
          node.Nodes = CreateSubEntries();
        }
        else
          break;
      }
      return listnodes;
    }


    /// <summary>
    /// CreateDocumentNode inside of the TOC file is defined in blocks of text
    /// The line <object type=...data=8602929> What to look for to start,
    /// then name=Local, value=8602929 where name= is the locale used, and value is the 
    /// ID postfix
    /// 
    /// Below are examples
    /// 
    /// htmltoc.hhc - GeneralTableofContents
    /// Note: for Korean and Japanese the Doc ID is expected in a specific order:
    /// "ko_ww" value comes before "en_ww"
    /// </summary>
    /// <returns></returns>
    private DocumentNode CreateDocumentNode()
    {
      // Expects the "object" tag immediately after "<li>"; the first param holds the title and the
      // second the document ID.
      _tagEnumerator.MoveNext();
      CheetahTag step = (CheetahTag)_tagEnumerator.Current;

      // Next thing to read (skip if statement)
      if (step.Name != "object")
        throw new Exception("Expected Object tag");

      // Move to <param> name= et al...
      _tagEnumerator.MoveNext();

      // Create the document node
      DocumentNode node = new DocumentNode();
      node.Category = _id;
      node.Name = Helper.ReplaceEscapeCodes(ParamValue());


      // Move to <param> name=LOCALE value="800612"
      _tagEnumerator.MoveNext();

      // Create the DocumentID for this node
      if (node.DocIDs == null)
        node.DocIDs = new List<DocumentID>();

      DocumentID docid = new DocumentID();
      docid.Branding = m_Brand;
      docid.OS = m_OS;
      docid.DocID = ParamValue();
      node.DocIDs.Add(docid);


      // Read till next close tag
      while (_tagEnumerator.MoveNext())
      {
        step = (CheetahTag)_tagEnumerator.Current;
        if (step.Name == "object")
          break;
      }

      return node;
    }



    /// <summary>
    /// Read the param value from a Cheetah tag
    /// </summary>
    /// <returns>Desired value or empty string on error</returns>
    private string ParamValue()
    {
      CheetahTag cheetahTag = (CheetahTag)_tagEnumerator.Current;
      Match param = _paramValueRegex.Match(cheetahTag.AttributeText);
      // Returns an empty string when the attribute text has no value="..." part, since an
      // unmatched group's Value is empty.
      return param.Groups[1].Value;
    }

    /// <summary>
    /// Removes the chapter number from titles only - 
    /// so "1 Element or Occurrence" becomes "Element or Occurance"
    /// </summary>
    /// <param name="title"></param>
    /// <returns></returns>
    private string StripChapterNumbersFromTitles(string title)
    {
      // Removes one or two leading digits and one whitespace, e.g. "12 Setup" becomes "Setup";
      // "123 Setup" is left unchanged.
      Regex strip = new Regex(@"^\d{1,2}\s");
      title = strip.Replace(title, "");
      return title;
    }

    // Framework Store static system brand and OS from the Helper class.
    private static Helper.enumBrand m_Brand = Helper.GetSystemBrand();
    private static Helper.enumOS m_OS = Helper.GetOS();

    private string _id;
    private DocumentNode _node;
    private IEnumerator _tagEnumerator;
    private int _level;
    private int[] _categoryIndex;
    private CheetahTag[] _tags;
    private string _file;

    private static readonly Regex _paramValueRegex = new Regex(@"value=""([^""]*)""");
  }
}
