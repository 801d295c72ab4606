/*
 * Writes each log call to standard output as one line, with the color set by the kind of call:
 * Info in white, Warn in yellow, errors in red, and Log in the console's current color. Overloads
 * that take a category prefix the line as "category: message". LogCategory values are turned into
 * text with ToString before that formatting.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;

namespace JaltaVan.Mix2WinNext.DatabaseController
{
    [ExcludeFromCodeCoverage]
    internal class ConsoleLogger : ILogger
    {
        #region Public Methods

        public void Info(string message)
        {
            Write(message, ConsoleColor.White);
        }

        public void Info(string message, string logCategory)
        {
            Write($"{logCategory}: {message}", ConsoleColor.White);
        }

        public void Info(string message, LogCategory logCategory)
        {
            Info(message, logCategory.ToString());
        }

        public void Warn(string message)
        {
            Write(message, ConsoleColor.Yellow);
        }

        public void Warn(string message, LogCategory logCategory)
        {
            Warn(message, logCategory.ToString());
        }

        public void Warn(string message, string logCategory)
        {
            Write($"{logCategory}: {message}", ConsoleColor.Yellow);
        }

        /// <summary>
        /// The level does not affect the output; the line is written without changing the color.
        /// </summary>
        public void Log(LogLevel level, string message)
        {
            Write(message);
        }

        public void Log(LogLevel level, string message, string logCategory)
        {
            Write($"{logCategory}: {message}");
        }

        public void Log(LogLevel level, string message, LogCategory logCategory)
        {
            Log(level, message, logCategory.ToString());
        }

        public void LogError(Exception ex)
        {
            // Only the innermost exception returned by GetBaseException is printed, through its
            // ToString, so outer wrapping exceptions do not appear.
            Write(ex.GetBaseException().ToString(), ConsoleColor.Red);
        }

        public void LogError(string message, LogCategory logCategory)
        {
            LogError(message, logCategory.ToString());
        }

        /// <summary>
        /// Writes the message line first and the exception line second, both in red.
        /// </summary>
        public void LogError(Exception ex, string message)
        {
            LogError(message);
            LogError(ex);
        }
        public void LogError(Exception ex, string message, string logCategory)
        {
            LogError(message, logCategory);
            LogError(ex);
        }

        public void LogError(string message)
        {
            Write(message, ConsoleColor.Red);
        }

        public void LogError(string message, string logCategory)
        {
            Write($"{logCategory}: {message}", ConsoleColor.Red);
        }

        #endregion

        #region Methods

        private static void Write(string message, ConsoleColor? color = null)
        {
            if (color != null)
            {
                // The color is reset after each line, so later uncolored writes, such as those
                // from Log, use the default color again.
                Console.ForegroundColor = (ConsoleColor) color;
                Console.WriteLine(message);
                Console.ResetColor();
            }
            else
            {
                Console.WriteLine(message);
            }
        }

        #endregion
    }
}
