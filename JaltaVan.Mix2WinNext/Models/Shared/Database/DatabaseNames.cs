namespace JaltaVan.Mix2WinNext.Models.Shared.Database
{
    public class DatabaseNames
    {
        /// <summary>
        /// Leaves all four names null.
        /// </summary>
        public DatabaseNames()
        {
        }

        /// <summary>
        /// Copies the four names from dbNamesFrom. A null source throws, and later changes to the
        /// source do not affect the copy.
        /// </summary>
        public DatabaseNames(DatabaseNames dbNamesFrom)
        {
            DataLogicalName = dbNamesFrom.DataLogicalName;
            DataPhysicalName = dbNamesFrom.DataPhysicalName;
            LogLogicalName = dbNamesFrom.LogLogicalName;
            LogPhysicalName = dbNamesFrom.LogPhysicalName;
        }

        /// <summary>
        ///     Gets or sets the name of the data logical.
        /// </summary>
        /// <value>
        ///     The name of the data logical.
        /// </value>
        public string DataLogicalName { get; set; }

        /// <summary>
        ///     Gets or sets the name of the data physical.
        /// </summary>
        /// <value>
        ///     The name of the data physical.
        /// </value>
        public string DataPhysicalName { get; set; }

        /// <summary>
        ///     Gets or sets the name of the log logical.
        /// </summary>
        /// <value>
        ///     The name of the log logical.
        /// </value>
        public string LogLogicalName { get; set; }

        /// <summary>
        ///     Gets or sets the name of the log physical.
        /// </summary>
        /// <value>
        ///     The name of the log physical.
        /// </value>
        public string LogPhysicalName { get; set; }
    }
}
