namespace JaltaVan.Mix2WinNext.Common.Exceptions
{
  using System;

  /// <summary>
  /// Thrown when no unused guid password could be generated.
  /// </summary>
  [Serializable]
  public class GuidPasswordException : Exception
  {
    /// <summary>
    /// Created with a message only; there is no inner exception.
    /// </summary>
    public GuidPasswordException(string message)
      : base(message)
    {
    }
  }
}
