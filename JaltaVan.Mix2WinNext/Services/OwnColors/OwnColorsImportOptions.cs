namespace JaltaVan.Mix2WinNext.Services.OwnColors
{
    /// <summary>
    /// Options which ones should be imported.
    /// </summary>
    public class OwnColorsImportOptions
    {
        /// <summary>
        /// Gets or sets a value indicating whether customers should be imported.
        /// </summary>
        public bool ImportCustomers
        {
            // Every flag starts as false, so a new instance imports nothing until a flag is set.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether colors should be imported.
        /// </summary>
        public bool ImportColors
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether deliveries should be imported.
        /// </summary>
        public bool ImportDeliveries
        {
            get;
            set;
        }
    }
}
