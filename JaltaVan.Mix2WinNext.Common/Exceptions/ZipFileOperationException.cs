namespace JaltaVan.Mix2WinNext.Common.Exceptions
{
  using System;

  /// <summary>
  /// Thrown when a zip operation fails.
  /// </summary>
  [Serializable]
  public class ZipFileOperationException : Exception
  {
    /// <summary>
    /// Keeps the failing operation's exception as the InnerException.
    /// </summary>
    public ZipFileOperationException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
