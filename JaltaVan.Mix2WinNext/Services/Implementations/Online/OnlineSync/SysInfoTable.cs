namespace JaltaVan.Mix2WinNext.Services.Implementations.Online.OnlineSync
{
    using System;
    using System.Data;
    using System.Globalization;

    /// <summary>
    /// The system information data set that the online sync uploads: one row of name and value per item.
    /// </summary>
    public static class SysInfoTable
    {
        /// <summary>
        /// Values are pairs of name and value. Is64BitOperatingSystem becomes "True" or "False".
        /// LocalTime uses the sortable "s" pattern in local time with no offset, so the TimeZone
        /// row is needed to read it.
        /// </summary>
        public static DataSet Build()
        {
            return NameValueTable.Build(
                "SysInfo",
                new object[]
                {
                    "MachineName", Environment.MachineName,
                    "OSVersion", Environment.OSVersion.VersionString,
                    "Is64BitOperatingSystem", Environment.Is64BitOperatingSystem,
                    "ProcessorCount", Environment.ProcessorCount,
                    "ClrVersion", Environment.Version,
                    "UserName", Environment.UserName,
                    "CurrentCulture", CultureInfo.CurrentCulture.Name,
                    "TimeZone", TimeZone.CurrentTimeZone.StandardName,
                    "LocalTime", DateTime.Now.ToString("s", CultureInfo.InvariantCulture)
                });
        }
    }

    /// <summary>
    /// Builds a data set of one table with a Name and a Value column.
    /// </summary>
    internal static class NameValueTable
    {
        /// <summary>
        /// namesAndValues must have an even length. With an odd length, the read of the value past
        /// the last name throws IndexOutOfRangeException.
        /// </summary>
        public static DataSet Build(string tableName, object[] namesAndValues)
        {
            var table = new DataTable(tableName);
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Value", typeof(string));
            for (var i = 0; i < namesAndValues.Length; i += 2)
            {
                // Values are converted with the invariant culture so that uploads do not depend on
                // the machine's regional settings. A null value becomes an empty string.
                table.Rows.Add(namesAndValues[i], Convert.ToString(namesAndValues[i + 1], CultureInfo.InvariantCulture));
            }

            var dataSet = new DataSet(tableName);
            dataSet.Tables.Add(table);
            return dataSet;
        }
    }
}
