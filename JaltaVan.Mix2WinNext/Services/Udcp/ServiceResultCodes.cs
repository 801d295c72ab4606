namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    /// <summary>
    /// The result code of a UDCP command that succeeded.
    /// </summary>
    public static class ServiceResultCodes
    {
        /// <summary>
        /// The same value as CommandFileParseResultCode.EOK.
        /// </summary>
        public const int Succeeded = 0;
    }
}
