namespace JaltaVan.Mix2WinNext.Common.Diagnostics
{
  /// <summary>
  /// Log levels. <see cref="Debug"/>, <see cref="Information"/> and <see cref="Warning"/> are the names some callers use
  /// for <see cref="Trace"/>, <see cref="Info"/> and <see cref="Warn"/>.
  /// </summary>
  public enum LogLevel
  {
    Trace,
    /// <summary>
    /// Aliases share values, so there are four levels: Trace 0, Info 1, Warn 2 and Error 3.
    /// </summary>
    Debug = Trace,
    Info,
    Information = Info,
    Warn,
    Warning = Warn,
    Error
  }
}
