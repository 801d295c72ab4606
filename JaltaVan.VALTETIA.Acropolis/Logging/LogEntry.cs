namespace JaltaVan.VALTETIA.Acropolis.Logging
{
    using System;
    using System.Text;

    /// <summary>
    /// Holds information for one message
    /// </summary>
    internal class LogEntry
    {
        /// <summary>
        /// The tab
        /// </summary>
        private const string TAB = "\t";

        /// <summary>
        /// The previous log date
        /// </summary>
        static private DateTime _prevLogDate = DateTime.Now;

        /// <summary>
        /// The _ level
        /// </summary>
        private int _level;

        /// <summary>
        /// The _ log date
        /// </summary>
        private DateTime _logDate = DateTime.Now;

        /// <summary>
        /// The _ info type
        /// </summary>
        private string _infoType = "Unknown";

        /// <summary>
        /// The _ action
        /// </summary>
        private string _action = "Unknown";

        /// <summary>
        /// The _ item
        /// </summary>
        private string _item = "Unknown";

        /// <summary>
        /// The _ data
        /// </summary>
        private string _data = "Unknown";

        /// <summary>
        /// Initializes a new instance of the <see cref="LogEntry"/> class.
        /// </summary>
        internal LogEntry()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogEntry"/> class.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="logDate">The log date.</param>
        /// <param name="action">The action.</param>
        /// <param name="infoType">Type of the info.</param>
        /// <param name="item">The item.</param>
        /// <param name="data">The data.</param>
        internal LogEntry(int level, DateTime logDate, string action, string infoType, string item, string data)
        {
            // The values are stored as given, so a null argument replaces the "Unknown" default,
            // and that field then prints as an empty column.
            this._level = level;
            this._logDate = logDate;
            this._action = action;
            this._infoType = infoType;
            this._item = item;
            this._data = data;
        }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>
        /// The level.
        /// </value>
        internal int Level
        {
            get
            {
                return this._level;
            }
            set
            {
                this._level = value;
            }
        }

        /// <summary>
        /// Gets or sets the log date.
        /// </summary>
        /// <value>
        /// The log date.
        /// </value>
        internal DateTime LogDate
        {
            get
            {
                return this._logDate;
            }
            set
            {
                this._logDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the info.
        /// </summary>
        /// <value>
        /// The type of the info.
        /// </value>
        internal string InfoType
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
        /// <value>
        /// The action.
        /// </value>
        internal string Action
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
        /// Gets or sets the item.
        /// </summary>
        /// <value>
        /// The item.
        /// </value>
        internal string Item
        {
            get
            {
                return this._item;
            }
            set
            {
                this._item = value;
            }
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        internal string Data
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
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <param name="level">The log level</param>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public string ToString(int level)
        {
            // Level 3 and above adds two columns that lower levels leave out: the milliseconds
            // since the previous entry and the thread name.
            if (level >= 3)
            {
                StringBuilder sb = new StringBuilder();
                // ToShortDateString follows the current culture, so the date layout depends on the
                // machine running the code.
                sb.AppendFormat("{1}{0}", TAB, this.LogDate.ToShortDateString()); //e.g. 31/12/2012
                // Each part is zero-padded. For example, 9:05:03 plus 7 ms prints "09:05:03", a
                // tab, then "007".
                sb.AppendFormat("{1}:{2}:{3}{0}{4}{0}", TAB, this.LogDate.Hour.ToString("00"), this.LogDate.Minute.ToString("00"), this.LogDate.Second.ToString("00"), this.LogDate.Millisecond.ToString("000"));
                // The static _prevLogDate is shared by all entries and threads. It starts at type
                // load and moves only when an entry is formatted at level 3 or above. For example,
                // 1.5 ms prints "001.500". The value is negative if an older entry is formatted
                // after a newer one.
                sb.AppendFormat("{1}{0}", TAB, this.LogDate.Subtract(_prevLogDate).TotalMilliseconds.ToString("000.000"));
                // The caller id column appears only when an id is set, so the number of columns
                // differs between lines.
                if (string.IsNullOrEmpty(CallerInfo.Id) == false)
                {
                  sb.AppendFormat("{1}{0}", TAB, CallerInfo.Id);
                }

                // This is the name of the thread calling ToString, not the thread that created the
                // entry. An unnamed thread gives an empty column.
                sb.AppendFormat("{1}{0}", TAB, System.Threading.Thread.CurrentThread.Name);
                // Data is the last field and has no trailing tab.
                sb.AppendFormat("{1}{0}{2}{0}{3}{0}{4}{0}{5}", TAB, Level, Action, InfoType, Item, Data);

                // This runs after the elapsed time is computed, so the next verbose entry measures
                // from this one.
                _prevLogDate = this.LogDate;

                return sb.ToString();
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{1}{0}", TAB, this.LogDate.ToShortDateString()); //e.g. 31/12/2012
                sb.AppendFormat("{1}:{2}:{3}{0}{4}{0}", TAB, this.LogDate.Hour.ToString("00"), this.LogDate.Minute.ToString("00"), this.LogDate.Second.ToString("00"), this.LogDate.Millisecond.ToString("000"));
                if (string.IsNullOrEmpty(CallerInfo.Id) == false)
                {
                    sb.AppendFormat("{1}{0}", TAB, CallerInfo.Id);
                }
                sb.AppendFormat("{1}{0}{2}{0}{3}{0}{4}{0}{5}", TAB, Level, Action, InfoType, Item, Data);

                return sb.ToString();
            }
        } 
    }
}
