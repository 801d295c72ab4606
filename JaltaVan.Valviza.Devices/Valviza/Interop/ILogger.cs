/*
 * Defines the logging contract: a severity enum, a source-location record for call stacks, and a
 * logger interface that offers each severity as both synchronous and Task-returning methods.
 * Trace, Info and Warn each take one message or an array of messages, optionally with a category,
 * while Err adds overloads that lead with an exception. Exception reporting and event tracking
 * follow the same synchronous and asynchronous pairing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valviza.Interop
{
    /// <summary>
    /// Values count up from None at 0 to Trace at 4. The upper-case names are aliases with the same
    /// numbers, so ALWAYS equals None and VERBOSE equals Trace, and ToString on such a value may
    /// return either name.
    /// </summary>
    public enum LogLevel
    {
        None,
        Error,
        Warning,        
        Info,
        Trace,
        ERROR = Error,
        INFO = Info,
        VERBOSE = Trace,
        ALWAYS = None,
    }

    /// <summary>
    /// Identifies one code location by file, method and line; Callstack holds a collection of
    /// these.
    /// </summary>
    public interface ISourceFileInfo
    {
        String FileName { get; }
        String MethodName { get; }
        int LineNumber { get; }
    }

    public interface ILogger
    {
        /// <summary>
        /// Settable, so a caller can replace the whole collection of locations.
        /// </summary>
        ICollection<ISourceFileInfo> Callstack { get; set; }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call fails to compile, but implementers
        /// still have to provide a body.
        /// </summary>
        [Obsolete("Use property LogLevel to define the log level", true)]
        void SetLogLevel(LogLevel logLevel);
        [Obsolete("Use property LogLevel to define the log level", true)]
        LogLevel GetLogLevel();

        /// <summary>
        /// Silences the analyzer rule about a property whose name matches a Get method, here
        /// GetLogLevel.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        LogLevel LogLevel { get; set; }

        void Trace(String message);
        void Trace(String message, String category);
        void Trace(String[] messages);
        void Trace(String[] messages, String category);

        void Info(String message);
        void Info(String message, String category);
        void Info(String[] messages);
        void Info(String[] messages, String category);

        void Warn(String message);
        void Warn(String message, String category);
        void Warn(String[] messages);
        void Warn(String[] messages, String category);

        void Err(String message);
        void Err(String message, String category);
        void Err(String[] messages);
        void Err(String[] messages, String category);
        void Err(Exception ex);
        void Err(Exception ex, String message);
        void Err(Exception ex, String message, String category);
        void Err(Exception ex, String[] messages);
        void Err(Exception ex, String[] messages, String category);

        /// <summary>
        /// Takes the severity as an argument instead of fixing it in the method name.
        /// </summary>
        void Log(LogLevel logLevel, String message);
        void Log(LogLevel logLevel, String message, String category);
        void Log(LogLevel logLevel, String[] messages);
        void Log(LogLevel logLevel, String[] messages, String category);

        void HandledException(Exception ex);
        void HandledException(Exception ex, String category);

        void TrackEvent();
        void TrackEvent(String eventName);
        void TrackEvent(String eventName, IDictionary<String, String> properties);

        /// <summary>
        /// Asynchronous counterparts of the methods above return a Task for the caller to await.
        /// </summary>
        Task TraceAsync(String message);
        Task TraceAsync(String message, String category);
        Task TraceAsync(String[] messages);
        Task TraceAsync(String[] messages, String category);

        Task InfoAsync(String message);
        Task InfoAsync(String message, String category);
        Task InfoAsync(String[] messages);
        Task InfoAsync(String[] messages, String category);

        Task WarnAsync(String message);
        Task WarnAsync(String message, String category);
        Task WarnAsync(String[] messages);
        Task WarnAsync(String[] messages, String category);

        Task ErrAsync(String message);
        Task ErrAsync(String message, String category);
        Task ErrAsync(String[] messages);
        Task ErrAsync(String[] messages, String category);
        Task ErrAsync(Exception ex);
        Task ErrAsync(Exception ex, String message);
        Task ErrAsync(Exception ex, String message, String category);
        Task ErrAsync(Exception ex, String[] messages);
        Task ErrAsync(Exception ex, String[] messages, String category);

        Task LogAsync(LogLevel logLevel, String message);
        Task LogAsync(LogLevel logLevel, String message, String category);
        Task LogAsync(LogLevel logLevel, String[] messages);
        Task LogAsync(LogLevel logLevel, String[] messages, String category);

        Task HandledExceptionAsync(Exception ex);
        Task HandledExceptionAsync(Exception ex, String category);

        Task TrackEventAsync();
        Task TrackEventAsync(String eventName);
        Task TrackEventAsync(String eventName, IDictionary<String, String> properties);

        void Clear();
    }
}
