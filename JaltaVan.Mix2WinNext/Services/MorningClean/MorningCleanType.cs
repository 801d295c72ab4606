namespace JaltaVan.Mix2WinNext.Services.MorningClean
{
    /// <summary>
    /// No explicit values: SmartPurge is 0 and thus the default, so an unset field reads as
    /// SmartPurge, not Unknown.
    /// </summary>
    public enum MorningCleanType
    {
        /// <summary>
        /// Morning clean with Smart Purge. 
        /// </summary>
        SmartPurge,

        /// <summary>
        /// Morning clean with Dose. 
        /// </summary>
        Dose,

        /// <summary>
        /// Morning clean with Full Purge. 
        /// </summary>
        FullPurge,

        /// <summary>
        /// Default value used in case of "corrupted" MorningCleanType. 
        /// In such case the smallest possible mix cycle will be processed.
        /// </summary>
        Unknown
    }
}
