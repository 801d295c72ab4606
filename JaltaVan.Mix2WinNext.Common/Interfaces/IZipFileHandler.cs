/*
 * Declares zipping a file, with an optional password, and unzipping an archive to a folder, to
 * file infos or to memory.
 */
namespace JaltaVan.Mix2WinNext.Common.Interfaces
{
  using System.Collections.Generic;
  using System.IO;

  /// <summary>
  /// Zips and unzips (password protected) files.
  /// </summary>
  public interface IZipFileHandler
  {
    FileInfo Zip(FileInfo fileToZip, string zipFileNameWithoutExtension = null, string password = null);

    /// <summary>
    /// Unzip defaults the password to an empty string, while Zip defaults it to null.
    /// </summary>
    void Unzip(string zipFilePath, string targetDirectory, string password = "");

    IEnumerable<FileInfo> UnzipFiles(string zipFilePath, string targetDirectory, string password = "");

    bool IsZipFile(string fileName);

    IEnumerable<MemoryTributary> UnzipFilesToNamedMemoryStreams(string zipFilePath, string password = "");
  }
}
