namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System;
    using System.Collections;
    using System.IO;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using CsvHelper;

    /// <summary>
    /// Export data to csv file
    /// </summary>
    public class CsvExportService : ICsvExportService
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvExportService"/> class.
        /// </summary>
        /// <param name="logger">
        /// Where the errors are logged to
        /// </param>
        public CsvExportService(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Encapsulates all data necessary for the CSV file.
        /// Data is enumerated and commit to CSV will overwrite file
        /// if it exists already.
        /// </summary>
        /// <returns>
        /// When true the write was succeesfull, when false an error occurred
        /// </returns>
        public bool Write(string fileName, IEnumerable dataSet)
        {
            try
            {
                // Because append is false, an existing file is truncated when opened, and a
                // failure during writing can leave it partly written. Encoding.UTF8 writes a byte
                // order mark.
                using (var textWriter = new StreamWriter(fileName, false, System.Text.Encoding.UTF8))
                {
                    // The nested usings dispose the CsvWriter before the StreamWriter, which
                    // flushes buffered rows to the file.
                    using (var csv = new CsvWriter(textWriter))
                    {
                        csv.WriteRecords(dataSet);
                    }
                }

                return true;
            }
            catch (Exception ex) when (ex is ArgumentException ||
                                       ex is PathTooLongException ||
                                       ex is DirectoryNotFoundException ||
                                       ex is IOException ||
                                       ex is UnauthorizedAccessException ||
                                       ex is NotSupportedException)

            {
                _logger.LogError(ex, "Error while writing csv-export file to file '" + fileName + "'");
                return false;
            }
        }
    }
}
