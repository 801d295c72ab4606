namespace JaltaVan.Mix2WinNext.Common.Diagnostics
{
  /// <summary>
  /// Extension methods for <see cref="ILogger"/>.
  /// </summary>
  public static class LoggerExtensions
  {
    /// <summary>
    /// Logs a debug message.
    /// </summary>
    public static void Debug(this ILogger logger, string message)
    {
      // LogLevel.Debug is Trace, so this logs at trace level under the Debug category.
      logger.Log(LogLevel.Debug, message, LogCategory.Debug);
    }
  }
}
