using System;
using System.IO;

namespace IXVEVO.Doc
{
  /// <summary>
  /// TransferConnection contains the basic file and directory
  /// operation methiods like Copy, etc.
  /// This is the most primitve connection class in the entire documentation
  /// connection library.
  /// </summary>
  public class TransferConnection
  {
    /// <summary>
    /// Every copy in this class replaces an existing target file without warning.
    /// </summary>
    private const bool overwrite = true;

    private string sourceDirFullName;
    private string targetDirFullName;

    /// <summary>
    /// Constructor. The TransferConnection contains the most basic
    /// of file and directory operations like Copy, etc.
    /// This is the most primitve connection class in the entire documentation
    /// connection library.
    /// </summary>
    /// <param name="sourceDirFullName">Source directory path</param>
    /// <param name="targetDirFullName">Target directory path</param>
    public TransferConnection( string sourceDirFullName, string targetDirFullName )
    {
            this.sourceDirFullName = sourceDirFullName;
            this.targetDirFullName = targetDirFullName;
    }

        public void Copy( string fileName )
    {
      // fileName is combined with both directories, so it should be a relative name; an absolute
      // path would make Path.Combine ignore the directories.
      File.Copy( Path.Combine(sourceDirFullName, fileName), Path.Combine(targetDirFullName, fileName), overwrite );
    }

    /// <summary>
    /// Copies all files to the target directory that match to the file-search pattern.
    /// </summary>
    /// <param name="searchPattern">e.g. "*.html"</param>
    public void CopyAll( string searchPattern )
    {
      // Subdirectories are not searched, and the target directory must already exist or CopyTo
      // throws.
      foreach (string fileFullName in Directory.GetFiles( sourceDirFullName, searchPattern, SearchOption.TopDirectoryOnly) )
      {
        FileInfo fileInfo = new FileInfo( fileFullName );
        fileInfo.CopyTo( Path.Combine( targetDirFullName, fileInfo.Name ), overwrite );
      }
    }

    /// <summary>
    /// Copies all files to the target directory (ignores sub directories).
    /// </summary>
    public void CopyAll()
    {
      // Copies every top-level file; nested folders are not recreated.
      foreach (string fileFullName in Directory.GetFiles( sourceDirFullName ) )
      {
        FileInfo fileInfo = new FileInfo( fileFullName );
        fileInfo.CopyTo( Path.Combine( targetDirFullName, fileInfo.Name ), overwrite );
      }
    }
  }
}
