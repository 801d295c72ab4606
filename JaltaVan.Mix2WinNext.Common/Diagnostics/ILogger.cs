/*
 * Declares the logging calls Info, Warn, Log and LogError, whose category is free text, a
 * LogCategory or omitted; LoggerExtensions.Debug calls the Log overload that takes a LogCategory.
 */
namespace JaltaVan.Mix2WinNext.Common.Diagnostics
{
  using System;

  /// <summary>
  /// The application logger.
  /// </summary>
  public interface ILogger
  {
    void Info(string message);

    void Info(string message, string logCategory);

    void Info(string message, LogCategory logCategory);

    void Warn(string message);

    void Warn(string message, string logCategory);

    void Warn(string message, LogCategory logCategory);

    /// <summary>
    /// LogLevel.Debug equals Trace, Information equals Info and Warning equals Warn, so each of
    /// these pairs reaches an implementation as the same value.
    /// </summary>
    void Log(LogLevel level, string message);

    void Log(LogLevel level, string message, string logCategory);

    void Log(LogLevel level, string message, LogCategory logCategory);

    void LogError(string message);

    void LogError(string message, string logCategory);

    void LogError(string message, LogCategory logCategory);

    void LogError(Exception ex);

    void LogError(Exception ex, string message);

    void LogError(Exception ex, string message, string logCategory);
  }
}
