using System;
using System.IO;

namespace JaltaVan.VALTETIA.Acropolis.Logging
{
	/// <summary>
	/// Writes the optimizer run log as XML.
	/// </summary>
    internal class XMLLogger
	{
        const string TAB = "\t";

		private XMLLogger()
		{
		}
        private static StreamWriter _logFile;
        private static string _filePath;
        private static DateTime _startTime;
        private static long _optimizerRuns;
        private static long _combinationsProcessed;

        /// <summary>
        /// Initializes the object so the optimizer can start logging.<br/>
        /// The following physical files will be created by the logger:
        /// <ul>
        /// <li>FC_log.xml: created in the given folder.</li>
        /// </ul>
        /// <b>Note:</b> The latest activities are added at the bottom of the file.
        /// </summary>
        internal static void CreateLogger(string path, bool doLog)
        {
            if (path == null)
            {
                throw new System.ArgumentNullException("path cannot be null");
            }

            if (path.Length == 0)
            {
                throw new System.ArgumentException("path cannot be zero length string");
            }

            // The file name is always appended after a backslash, e.g. "C:\logs" gives
            // "C:\logs\FC_log.xml".
            _filePath = path + "\\FC_log.xml";
            _doLog = doLog;

            // Stays closed when doLog is false, so Close then writes no footer and Log writes
            // nothing.
            _closed = true;
            if (doLog)
            {
                // Opens without append, so each CreateLogger call overwrites the previous run's
                // file.
                _logFile = new StreamWriter(_filePath, false);
                _logFile.AutoFlush = true;
                _closed = false;

                _logFile.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                _logFile.WriteLine("<Document>");
                _logFile.WriteLine("<Header>");
                _startTime = DateTime.Now;
                _logFile.WriteLine("Started at: " + _startTime.ToString("hh:mm:ss.fffffff"));
                _logFile.WriteLine("</Header>");
            }

            // Counters are reset even when not logging. They are only reported in the footer that
            // Close writes.
            _optimizerRuns = 0;
            _combinationsProcessed = 0;
        }

        internal static void IncOptimizerRuns()
        {
            // Counts whether or not logging is enabled.
            _optimizerRuns++;
        }

        internal static void IncCombinationsProcessed()
        {
            _combinationsProcessed++;
        }

        /// <summary>
        /// Closes the log file, ignores it when already closed.
        /// </summary>
        internal static void Close()
        {
            try
            {
                // Calling Close twice is harmless: the second call skips the footer.
                if (!_closed)
                {
                    _logFile.WriteLine("<Footer>");
                    DateTime endTime = DateTime.Now;
                    TimeSpan runTime = endTime - _startTime;
                    _logFile.WriteLine("<EndTime>" + endTime.ToString("hh:mm:ss.fffffff") + "</EndTime>");
                    // Elapsed time in seconds, measured from the start time stored by
                    // CreateLogger.
                    _logFile.WriteLine("<TotalTime>" + runTime.TotalSeconds.ToString() + "</TotalTime>");
                    _logFile.WriteLine("<OptimizerRuns>" + _optimizerRuns.ToString() + "</OptimizerRuns>");
                    _logFile.WriteLine("<CombinationsProcessed>" + _combinationsProcessed.ToString() + "</CombinationsProcessed>");
                    _logFile.WriteLine("</Footer>");
                    _logFile.WriteLine("</Document>");

                    _logFile.Close();
                }
            }
            catch
            {
                // ignore
            }
            finally
            {
                // Set even when writing the footer fails, so every later Log call is ignored.
                _closed = true; // Disable logging for the rest of the time.
                _doLog = false;
            }
        }

        /// <summary>
        /// Contains if the logger has already been closed.
        /// </summary>
        internal static bool Closed
        {
            get
            {
                return _closed;
            }
        }
        private static bool _closed = true;

        /// <summary>
        /// Logs the given text, only when we are logging
        /// </summary>
        internal static void Log(string logInfo)
        {
            // Without CreateLogger, or after Close, _doLog is false and the text is dropped.
            if (_doLog)
            {
                _logFile.WriteLine(logInfo);
                 _logFile.Flush();
            }
        }

        /// <summary>
        /// Contains whether we are logging or not.
        /// </summary>
        internal static bool IsLogging
        {
            get
            {
                return _doLog;
            }
        }
        private static bool _doLog = false;
	}


}
