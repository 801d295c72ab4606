/*
 * Reads a label template made of bracketed section headers and key=value lines, and turns each
 * section into a flexible barcode entry, a text, barcode or image print item, or the overall label
 * definition. Parse gathers one section's pairs at a time and passes them to AddSection.
 * AddSection picks the target type from the keys, and AddPrintItem picks the subclass from
 * ItemType.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace JaltaVan.Mix2WinNext.Printing
{
    // ReSharper disable RedundantNameQualifier
    internal class PrinterConfiguration
    {
        /// <summary>
        /// Exact, case-sensitive key that marks a print item section and selects its subclass.
        /// </summary>
        private const string Itemtype = "ItemType";

        private readonly ILogger _logger;
        internal PrinterConfiguration(IUdcpDispenseJob dispensejob, ILogger logger)
        {
            _logger = logger;
            Dispensejob = dispensejob;
        }

        internal IUdcpDispenseJob Dispensejob { get; }

        internal LabelDefinition LabelDefinition { get; private set; }

        internal IList<PrintItem> PrintItems { get; } = new List<PrintItem>();

        internal IList<FlexBarItem> FlexibleBarcodes { get; } = new List<FlexBarItem>();

        /// <summary>
        /// Returns true only if at least one print item was read and, unless noLabel is set, a
        /// label definition was found; a missing or unreadable file gives false.
        /// </summary>
        internal bool Parse(string filePath, bool noLabel = false)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    return false;
                }

                // Only PrintItems is emptied here; FlexibleBarcodes and LabelDefinition keep
                // anything added by earlier calls.
                PrintItems.Clear();
                _logger.Log(LogLevel.Information, "Parsing configuraton file located at: " + filePath + ".");
                // ReadLines enumerates lazily, so read errors surface inside the foreach and are
                // still caught below.
                var lines = File.ReadLines(filePath, Encoding.Default);

                IDictionary<string, object> keyValuePairs = new Dictionary<string, object>();

                foreach (var line in lines)
                {
                    // A header closes the section gathered so far, including any pairs written
                    // before the first header; that header line is what a rejected flexbar entry
                    // logs.
                    if (IsSection(line))
                    {
                        AddSection(keyValuePairs, line);
                        keyValuePairs.Clear();
                    }
                    else if (!string.IsNullOrWhiteSpace(line) && line.Contains("="))
                    {
                        // Only the text between the first and second '=' becomes the value, and
                        // nothing is trimmed; a repeated key in one section makes Add throw
                        // ArgumentException, which the first catch logs as an open failure.
                        var pairs = line.Split(new[] { '=' });

                        // Add the value with " removed from it
                        keyValuePairs.Add(pairs[0], pairs[1].Replace("\"", ""));
                    }
                }

                // Flushes the final section, which no following header closes.
                AddSection(keyValuePairs, filePath);

                if (LabelDefinition == null && !noLabel)
                {
                    var message = "Label template (" + filePath + ") does not contain a definition for the overall label.";
                    _logger.Log(LogLevel.Warning, message);
                    return false;
                }

                return PrintItems.Any();
            }
            catch (Exception ex) when (
            /* All of the following exceptions can happen in a call to File.ReadLines */
            ex is ArgumentException
                || ex is PathTooLongException
                || ex is DirectoryNotFoundException
                || ex is IOException
                || ex is UnauthorizedAccessException
                || ex is NotSupportedException
                || ex is SecurityException)
            {
                _logger.LogError(ex, $"Unable to open Label configuration file located at: {filePath}.");
                return false;
            }
            catch (InvalidOperationException invalidOperationException)
            {
                _logger.LogError(invalidOperationException, $"Attempting to construct a label configuration from {filePath} resulted in an invalid state");
                return false;
            }
        }

        /// <summary>
        /// Adds the section read: a flexible barcode, a print item or the definition of the overall label.
        /// </summary>
        private void AddSection(IDictionary<string, object> keyValuePairs, string entry)
        {
            if (keyValuePairs.Any())
            {
                // This is a case-sensitive substring test on every key, so it takes precedence
                // when ItemType is also present.
                if (keyValuePairs.Any(c => c.Key.Contains("MATCH")))
                {
                    var flexBarItem = keyValuePairs.ToObject<FlexBarItem>();

                    // A null Code fails the > 0 comparison, so both fields are required.
                    if (!string.IsNullOrWhiteSpace(flexBarItem.Match) && flexBarItem.Code > 0)
                    {
                        FlexibleBarcodes.Add(flexBarItem);
                    }
                    else
                    {
                        _logger.Info("Code or Match field missing for flexbar entry: " + entry);
                    }
                }
                else if (keyValuePairs.ContainsKey(Itemtype))
                {
                    AddPrintItem(keyValuePairs);
                }
                else
                {
                    // A later section without MATCH or ItemType keys replaces an earlier
                    // definition.
                    LabelDefinition = keyValuePairs.ToObject<LabelDefinition>();
                }
            }
        }

        private void AddPrintItem(IDictionary<string, object> keyValuePairs)
        {
            // Values arrive as strings such as "2"; numbers other than 1, 2 or 3 are dropped
            // without logging, and a non-numeric value throws FormatException, which none of
            // Parse's catches handle.
            switch (Convert.ToInt32(keyValuePairs[Itemtype]))
            {
                case 1:
                    PrintItems.Add(keyValuePairs.ToObject<LabelText>());
                    break;
                case 2:
                    PrintItems.Add(keyValuePairs.ToObject<LabelBarcode>());
                    break;
                case 3:
                    PrintItems.Add(keyValuePairs.ToObject<LabelImage>());
                    break;
            }
        }

        private static bool IsSection(string line)
        {
            // The brackets may sit anywhere in the line, so a key=value line whose value contains
            // "[...]" is also taken as a header.
            return Regex.IsMatch(line, @"\[(.*?)\]");
        }
    }
}
