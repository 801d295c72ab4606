using System;
using JaltaVan.Valviza.Devices.Interop.Logging;
using Valviza.Interop;

namespace JaltaVan.Valviza.Devices.Logging
{
    /// <summary>
    /// Log information entry. Almost like a structure but with a log string 
    /// inside the value.
    /// </summary>
    internal class LogInfoEntry : ILogEntry
    {
        /// <summary>
        /// Store Level.
        /// </summary>
        protected LogLevel _level = LogLevel.INFO;

        /// <summary>
        /// Store tab.
        /// </summary>
        private const string TAB = "\t";

        /// <summary>
        /// Store InfoType.
        /// </summary>
        private string _infoType = string.Empty;

        /// <summary>
        /// Store Action.
        /// </summary>
        private string _action = string.Empty;

        /// <summary>
        /// Store Data.
        /// </summary>
        private string _data = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogInfoEntry"/> class.
        /// </summary>
        /// <param name="action">Action of entry.</param>
        /// <param name="infoType">Information type of entry.</param>
        /// <param name="data">Extra data associated with entry.</param>
        internal LogInfoEntry(string action, string infoType, string data)
        {
            // Values are stored as given, and null is accepted. String concatenation in
            // GetLogMessage turns a null field into an empty string.
            this._action = action;
            this._infoType = infoType;
            this._data = data;
        }

        /// <summary>
        /// Gets the log level.
        /// </summary>
        /// <value>The log level.</value>
        public LogLevel LogLevel
        {
            get
            {
                // This is INFO unless a derived constructor has replaced it. There is no setter,
                // so the level is fixed after construction.
                return this._level;
            }
        }

        /// <summary>
        /// Gets or sets the type of the info.
        /// </summary>
        /// <value>The type of the info.</value>
        public String InfoType
        {
            get
            {
                return this._infoType;
            }

            set
            {
                this._infoType = value;
            }
        }

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>The action.</value>
        public String Action
        {
            get
            {
                return this._action;
            }

            set
            {
                this._action = value;
            }
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public String Data
        {
            get
            {
                return this._data;
            }

            set
            {
                this._data = value;
            }
        }

        /// <summary>
        /// Gets the log message.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>string</returns>
        public string GetLogMessage(string source)
        {
            // The fields are joined by tabs in the order source, action, info type, data, and CR
            // and LF are replaced by text markers. For example, source "S", action "Move", info
            // type "Info" and data "a\r\nb" give "S\tMove\tInfo\ta<CR><LF>b".
            return (source + TAB + this.Action + TAB + this.InfoType + TAB +
                    this.Data).Replace("\n", "<LF>").Replace("\r", "<CR>");
        }
    }
}
