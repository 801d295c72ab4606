namespace JaltaVan.Mix2WinNext.Services.Udcp.Enums
{
    /// <summary>
    /// Result codes of a job the driver accepted but could not complete; the codes below are command file parse results.
    /// </summary>
    public enum JobResult
    {
        /// <summary>
        /// 100 keeps clear of the parse result codes, which run from 0 to 11.
        /// </summary>
        E_Unknown = 100
    }
}
