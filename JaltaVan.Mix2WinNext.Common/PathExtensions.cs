namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.Globalization;
  using System.IO;

  /// <summary>
  /// Path helpers.
  /// </summary>
  public static class PathExtensions
  {
    /// <summary>
    /// Gives the file name with a timestamp before its extension and every invalid file name character replaced by '_'.
    /// </summary>
    public static string GenerateSafeFilenameWithTimestamp(string fileName)
    {
      // Local time to the second: report.pdf becomes report_<yyyyMMddHHmmss>.pdf, so two calls
      // within one second give the same name.
      var name = Path.GetFileNameWithoutExtension(fileName) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + Path.GetExtension(fileName);
      foreach (var invalid in Path.GetInvalidFileNameChars())
      {
        name = name.Replace(invalid, '_');
      }

      return name;
    }
  }
}
