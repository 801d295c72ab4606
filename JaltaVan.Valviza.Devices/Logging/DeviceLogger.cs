using System;
using JaltaVan.Valviza.Devices.Interop.Logging;
using Valviza.Interop;

namespace JaltaVan.Valviza.Devices.Logging
{ 
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using JaltaVan.Valviza.Devices.Common;
    
    /// <summary>
    /// the deviceLogger.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public class DeviceLogger : IDeviceLogger
    {
        /// <summary>
        /// Define a category area for logfile
        /// </summary>
        private readonly string _category;

        /// <summary>
        /// Define a path for logfile
        /// </summary>
        private readonly string _logPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceLogger"/> class.
        /// </summary>
        internal DeviceLogger()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceLogger"/> class.
        /// </summary>
        /// <param name="logPath">The log path.</param>
        /// <param name="category">The category.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
        public DeviceLogger(string logPath, string category)
        {
            this._logPath = logPath;
            this._category = category;

            // Path separators are replaced so the category names one file inside the log folder
            // rather than a subfolder. For example, "Spectro/Port1" becomes "Spectro_Port1.log".
            // The category must not be null, because Replace is called on it.
            this._category = this._category.Replace("/", "_");
            this._category = this._category.Replace("\\", "_");

            // This entry is written before a caller can set Level, so it is filtered against the
            // default LogLevel value.
            this.Log(new LogAlwaysEntry(string.Empty, "Start log", string.Empty), "Log");
        }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>The level.</value>
        public LogLevel Level 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Logs the specified log data.
        /// </summary>
        /// <param name="logData">The log data.</param>
        /// <param name="source">The source.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
        public void Log(ILogEntry logData, string source)
        {
            this.LogItem(logData, source);
        }

        /// <summary>
        /// Logs the item.
        /// </summary>
        /// <param name="logData">The log data.</param>
        /// <param name="source">The source.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "Reviewed. Suppression is OK here.")]
        private void LogItem(ILogEntry logData, string source)
        {
            if (null == logData)
            {
                return;
            }

            // An entry whose level compares greater than Level is dropped, so a higher level value
            // counts as more detailed.
            if (logData.LogLevel > this.Level)
            {
                return;
            }

            // An empty or null path turns logging off. The internal parameterless constructor
            // leaves both the path and the category null, so that instance writes nothing.
            if (string.IsNullOrEmpty(this._logPath))
            {
                return;
            }

            if (string.IsNullOrEmpty(this._category))
            {
                return;
            }

            // Locking on the path string serializes writes from this instance. Other instances
            // share the lock only if they hold the same string object.
            lock (this._logPath)
            {
                // Any failure, including failing to open the file, is swallowed, so Log never
                // throws to its caller.
                try
                {
                    var filename = Path.Combine(this._logPath, this._category + ".log");
                    // The file is opened in append mode and closed after every entry, so no handle
                    // stays open between calls.
                    using (var writer = new StreamWriter(filename, true))
                    {
                        var currentTime = DateTime.Now;
                        var logMessage = logData.GetLogMessage(string.Empty);

                        // Each line is a local dd-MM-yyyy HH:mm:ss timestamp, a space and the
                        // message, ending in CRLF. Because the message has its line breaks
                        // escaped, every entry stays on one line.
                        writer.Write(String.Format("{0:00}-{1:00}-{2:0000} {3:00}:{4:00}:{5:00} {6}\r\n",
                            currentTime.Day,
                            currentTime.Month,
                            currentTime.Year,
                            currentTime.Hour,
                            currentTime.Minute,
                            currentTime.Second,
                            logMessage));

                        writer.Flush();
                    }

                    // Ensure that the file rights are set correctly
                    Common.Utils.GrantAccess(filename);
                }
                catch (Exception)
                {
                    // Do not do anything
                }
            }
        }
    }   
}
