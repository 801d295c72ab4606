/*
 * Reads a NovaFlow export response, a comma-separated text, into a table of lines and cells. The
 * constructor splits the content into non-empty lines keyed 0, 1, 2 and so on, then splits each
 * line on commas. The two properties read fixed cells of that table: the job id from the second
 * line and the delivery date from the fourth.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.ExternalResponses
{
    public class NovaFlowDispenseExportResponseParser : IDispenseExportResponseParser
    {
        private const int MinNumberOfLines = 5;
        private const int MinNumberOfColumns = 10;

        private readonly Dictionary<int, NovaFlowCommandLine> _linesDict;
        public NovaFlowDispenseExportResponseParser(string fileContent)
        {
            if (fileContent.IsNullOrEmpty())
            {
                throw new NotSupportedException(
                    "Invalid NovaFlow command : No file content found!");
            }

            _linesDict = new Dictionary<int, NovaFlowCommandLine>();
            // Only Environment.NewLine separates lines, and empty lines are dropped, so the keys
            // count non-empty lines only.
            var fileLines =
                fileContent.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            var line = 0;
            foreach (var fileLine in fileLines)
            {
                _linesDict[line++] = new NovaFlowCommandLine(fileLine);
            }

            if (_linesDict.Count() <= MinNumberOfLines &&
                _linesDict.Values.Any(x => x.Cells.Count < MinNumberOfColumns))
            {
                throw new NotSupportedException(
                    $"Invalid NovaFlow command : Invalid format, file must at least contain {MinNumberOfLines} lines with {MinNumberOfColumns} columns!");
            }
        }
        /// <summary>
        /// The fifth cell of the second line; for "a,b,c,d,1234" this gives "1234". The dictionary
        /// indexer throws when that line is missing.
        /// </summary>
        public string UniqueDispenseJobExportId => _linesDict[1]?.Cells[4];
        public DateTime DateDelivered
        {
            get
            {
                var cultureInfo = new CultureInfo("en-US");
                // The fourth cell of the fourth line, read as MM/dd/yyyy; when it does not parse,
                // the current UTC time is returned instead.
                return DateTime.TryParseExact(_linesDict[3].Cells[3], "MM/dd/yyyy", cultureInfo, DateTimeStyles.None,
                    out var dateTime)
                    ? dateTime
                    : DateTime.UtcNow;
            }
        }
        private class NovaFlowCommandLine
        {
            public readonly List<string> Cells;
            public NovaFlowCommandLine(string lineContent)
            {
                // StringSplitOptions.None keeps empty cells, so "a,,b" gives three cells and the
                // positions used above stay fixed.
                Cells = lineContent.Split(new[] { "," }, StringSplitOptions.None).ToList();
            }
        }
    }
}
