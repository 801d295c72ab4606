namespace JaltaVan.Mix2WinNext.Services.Implementations.Online.OnlineSync
{
    using System;
    using System.Data;
    using System.Globalization;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    /// <summary>
    /// The version data set that the online sync uploads: program, data, price and SQL Server versions, the expiry
    /// date and the dispenser driver's version.
    /// </summary>
    public static class VersionInfoTable
    {
        /// <summary>
        /// Each version is read separately, so one failing source empties only its own row. The
        /// .Result calls block the calling thread until each query completes.
        /// </summary>
        public static DataSet Build(IMix2WinNextInformationService versionInfo, IDispenserService dispenserService)
        {
            return NameValueTable.Build(
                "Version",
                new object[]
                {
                    "ReleaseVersion", Try(() => versionInfo.GetReleaseVersion()),
                    "BuildVersion", Try(() => versionInfo.GetBuildVersion()?.ToString()),
                    "DataVersion", Try(() => versionInfo.GetDataVersionAsync().Result?.Version),
                    "PriceVersion", Try(() => versionInfo.GetPriceVersionAsync().Result?.Version),
                    "SqlVersion", Try(() => versionInfo.GetSqlVersionAsync().Result),
                    "ExpiryDate", Try(() => versionInfo.GetExpiryDateAsync().Result?.ToString("s", CultureInfo.InvariantCulture)),
                    "DispenserDriverVersion", Try(() => dispenserService.DispenserDriverVersionInfo)
                });
        }

        /// <summary>
        /// This catches every exception, including the AggregateException that .Result throws when
        /// an async query faults.
        /// </summary>
        private static string Try(Func<string> read)
        {
            try
            {
                return read();
            }
            catch (Exception)
            {
                // A version the host cannot give (no entry assembly, no SQL Server, no dispenser driver) stays empty.
                return null;
            }
        }
    }
}
