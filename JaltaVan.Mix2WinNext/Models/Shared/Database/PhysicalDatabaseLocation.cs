/*
 * Wraps a full file path and exposes only its directory part, computed on each read through
 * Path.GetDirectoryName.
 */
namespace JaltaVan.Mix2WinNext.Models.Shared.Database
{
 using System.IO;

 public class PhysicalDatabaseLocation
 {
  private readonly string _fullPath;

  public string Folder
  {
   get
   {
    return Path.GetDirectoryName(this._fullPath);
   }
  }

  public PhysicalDatabaseLocation(string fullPath)
  {
   this._fullPath = fullPath;
  }
 }
}
