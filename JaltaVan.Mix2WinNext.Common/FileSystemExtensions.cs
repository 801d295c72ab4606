namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.IO;
  using System.IO.Abstractions;

  /// <summary>
  /// Extension methods for <see cref="IFileSystem"/>.
  /// </summary>
  public static class FileSystemExtensions
  {
    /// <summary>
    /// Creates a directory.
    /// </summary>
    /// <returns><c>true</c> when the directory exists afterwards.</returns>
    public static bool SafeCreateDirectory(this IFileSystem fileSystem, string path)
    {
      // Also returns true when the directory already exists. Only the listed exceptions turn into
      // false; any other exception propagates.
      try
      {
        fileSystem.Directory.CreateDirectory(path);
        return true;
      }
      catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
      {
        return false;
      }
    }

    /// <summary>
    /// Replaces the text of a file by the text the change makes of it.
    /// </summary>
    /// <returns><c>true</c> when the file existed and its text changed.</returns>
    public static bool ChangeFileContents(this IFileSystem fileSystem, string path, Func<string, string> change)
    {
      // For a missing file the change is never called.
      if (!fileSystem.File.Exists(path))
      {
        return false;
      }

      var contents = fileSystem.File.ReadAllText(path);
      var changed = change(contents);
      // Unchanged text is not rewritten, which keeps the file's timestamp. ReadAllText detects a
      // BOM, but WriteAllText writes UTF-8 without one.
      if (changed == contents)
      {
        return false;
      }

      fileSystem.File.WriteAllText(path, changed);
      return true;
    }
  }
}
