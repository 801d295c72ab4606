/*
 * Keeps two sets of calibration records for one spectrophotometer. One set is parsed from the
 * device's calibration-state command output. The other is persisted as one XML .DAT file per
 * record in the device folder. ConstructActualCalibrations fills the device set from the output
 * lines. SyncCalibrationData then loads the disk set if needed, trims and extends it to the device
 * set's keys, and rewrites the files. Every save deletes all files matching the serial-number
 * pattern before writing the current records, and file and XML errors are logged to the shared log
 * list instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using JaltaVan.Valviza.Devices.Common;
using JaltaVan.Valviza.Devices.Interop.Logging;
using static JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;
using JaltaVan.Valviza.Devices.Interop.Spectros.SPM_DF100_Driver;
using JaltaVan.Valviza.Devices.Logging;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_DF100_Driver
{
    public class CalibrationData : ICalibrationData
    {
        public const double MaxCalibrationHours = 12d;
        private const string NoData = "xxxxxxx";
        private const string CalibrationStateFilePrefix = "CalibrationState_";
        private readonly string _spectroFolder;
        private readonly string _spectroSerialNumber;
        private readonly IList<ILogEntry> _logger;

        /// <summary>
        /// Persisted view, keyed by AssociatedKey. Entries loaded from files keep their stored
        /// fields, such as the TimeStamp that GetOldestCalibration orders by.
        /// </summary>
        public Dictionary<string, ICalibration> DiskCalibrations { get; } = new Dictionary<string, Interop.Spectros.SPM_DF100_Driver.ICalibration>();

        /// <summary>
        /// Device view, rebuilt from scratch by each ConstructActualCalibrations call.
        /// SyncCalibrationData treats its key set as the authority for which disk records survive.
        /// </summary>
        private readonly Dictionary<string, ICalibration> _deviceCalibrations = new Dictionary<string, ICalibration>();

        public CalibrationData(string spectroFolder, string spectroSerialNumber, IList<ILogEntry> logger)
        {
            _spectroFolder = spectroFolder;
            _spectroSerialNumber = spectroSerialNumber;
            _logger = logger;
        }
        /// <summary>
        /// Matches the names SerializeCalibrationsToDisk writes (prefix, serial, key, .DAT). The
        /// wildcard sits right after the serial, so any name starting with this prefix and serial
        /// matches.
        /// </summary>
        private string FileSearchPattern => $"{CalibrationStateFilePrefix}{_spectroSerialNumber}*.DAT";
        /// <summary>
        /// Inserts or replaces the record under its AssociatedKey, then rewrites every calibration
        /// file, not only this one.
        /// </summary>
        public void AddDiskCalibration(ICalibration calibration)
        {
            var key = calibration.AssociatedKey;

            if (DiskCalibrations.ContainsKey(key))
            {
                DiskCalibrations[key] = calibration;
            }
            else
            {
                DiskCalibrations.Add(key, calibration);
            }

            SaveCalibrations();
        }

        /// <summary>
        /// Deletion runs first so that files for keys no longer in DiskCalibrations disappear. If
        /// listing the folder throws, serialization is skipped and the error is logged here, while
        /// single failed deletes are logged inside the delete step.
        /// </summary>
        public void SaveCalibrations()
        {
            try
            {
                DeleteAllCalibrationFiles();
                SerializeCalibrationsToDisk();
            }
            catch (Exception ex)
            {
                _logger.Add(new LogErrorEntry("CalibrationData", "Saving calibrations to disk", ex.Message));
            }
        }

        /// <summary>
        /// Must follow ConstructActualCalibrations: with an empty device set the disk set is
        /// cleared and the save below deletes every matching file. Example: disk holds keys A and B
        /// and the device holds B and C, so A is removed, B keeps its disk copy, C is added from
        /// the device, and files for B and C are written.
        /// </summary>
        public void SyncCalibrationData(bool forceReloadFromDisk = false)
        {
            // Disk is read only when nothing is in memory yet or a reload is forced; otherwise the
            // in-memory records are used as they are.
            if (!DiskCalibrations.Any() || forceReloadFromDisk)
            {
                LoadCalibrationsFromDisk();
            }

            if (!_deviceCalibrations.Any())
            {
                DiskCalibrations.Clear();
            }

            if (DiskCalibrations.Any())
            {
                // ToArray snapshots the keys so entries can be removed while iterating.
                foreach (var key in DiskCalibrations.Keys.ToArray())
                {
                    if (!_deviceCalibrations.ContainsKey(key))
                    {
                        DiskCalibrations.Remove(key);
                    }
                }
            }

            if (_deviceCalibrations.Any())
            {
                foreach (var key in _deviceCalibrations.Keys)
                {
                    // Existing disk entries are left untouched, so their stored data is not
                    // replaced by the freshly built device record.
                    if (!DiskCalibrations.ContainsKey(key))
                    {
                        DiskCalibrations.Add(key, _deviceCalibrations[key]);
                    }
                }
            }

            SaveCalibrations();

        }

        /// <summary>
        /// Keys the result by each record's AssociatedKey with its friendly text. With no records
        /// it returns a single NONE placeholder entry rather than an empty dictionary.
        /// </summary>
        public Dictionary<string, string> GetHumanReadableCalibrationStatus()
        {
            var result = new Dictionary<string, string>();

            if (DiskCalibrations != null && DiskCalibrations.Any())
            {
                foreach (var key in DiskCalibrations.Keys)
                {
                    var calibration = DiskCalibrations[key];
                    result.Add(calibration.AssociatedKey, calibration.ToFriendlyString());
                }
            }
            else
            {
                result.Add("NONE", "No calibration status data available");
            }

            return result;
        }

        public void ConstructActualCalibrations(string[] calibrationStateCommandOutput, int maxCalibrationSlots)
        {
            _deviceCalibrations.Clear();
            // Marks slots already consumed, either visited or claimed as the exclude partner of an
            // earlier included line, so that a partner is not recorded a second time.
            var calibratedPositions = new bool[maxCalibrationSlots];

            if (null == calibrationStateCommandOutput || calibrationStateCommandOutput.Length < maxCalibrationSlots + 1)
            {
                return;
            }

            var headerLine = true;
            var calibrationPosition = 0;

            foreach (var lin in calibrationStateCommandOutput)
            {
                // Skip over header line
                if (headerLine)
                {
                    headerLine = false;
                    continue;
                }

                // At this point, no need to process any more lines in the calibration state
                if (calibrationPosition >= maxCalibrationSlots)
                {
                    break;
                }

                if (!calibratedPositions[calibrationPosition])
                {
                    if (CalibrationLineValid(lin))
                    {
                        // Only lines with both R markers become records; other lines just mark
                        // their slot as done.
                        if (lin.Substring(0, 1) == "R" && lin.Substring(3, 1) == "R")
                        {
                            var includedExcluded = lin.Substring(1, 1);
                            var calibratedAperture = lin.Substring(2, 1);
                            // The three digits parse to an int, e.g. 025 gives 25. Non-digit text
                            // throws FormatException out of this method.
                            var level = Convert.ToInt32(lin.Substring(4, 3));
                            var associatedExcludePosition = -1;

                            if (includedExcluded == "I")
                            {
                                // Locate the associated excluded position
                                associatedExcludePosition = GetCalibrationPosition(calibrationStateCommandOutput, "E", calibratedAperture, maxCalibrationSlots, level);
                            }
                            // Example: slot 2 is RISR025 and slot 5 is RESR025. Slot 2 yields a
                            // DeviceCalibration with exclude position 5, and slot 5 is then
                            // skipped.
                            if (associatedExcludePosition != -1)
                            {
                                // This is a properly calibrated entry and their is an associated exclude position for the calibration
                                var calibration = new Calibration(CalibrationScope.DeviceCalibration, calibrationPosition, associatedExcludePosition, calibratedAperture, 0, 0, 0, 0, 0, 0, 0, false, level);
                                _deviceCalibrations.Add(calibration.AssociatedKey, calibration);
                                calibratedPositions[associatedExcludePosition] = true;
                            }
                            else if (includedExcluded == "I" || GetCalibrationPosition(calibrationStateCommandOutput, "I", calibratedAperture, maxCalibrationSlots, level) == -1)
                            {
                                // This is a properly calibrated entry but there is no associated exclude position for the calibration
                                var calibration = new Calibration(CalibrationScope.IncludedOnly, calibrationPosition, -1, calibratedAperture, 0, 0, 0, 0, 0, 0, 0, false, level);
                                _deviceCalibrations.Add(calibration.AssociatedKey, calibration);
                            }
                        }
                    }

                    calibratedPositions[calibrationPosition] = true;
                }

                calibrationPosition++;
            }
        }

        /// <summary>
        /// Returns the zero-based slot of the first valid line whose scope, aperture and level
        /// match, or -1. The level is zero-padded to three digits, so 25 compares as 025. The R
        /// markers are not checked, and a null output array throws.
        /// </summary>
        public int GetCalibrationPosition(string[] calibrationStateCommandOutput, string scope, string aperture, int maxCalibrationSlots, int uvFilter)
        {
            var headerLine = true;
            var calibrationPosition = 0;
            var uvLevel = $"{uvFilter:000}";

            foreach (var lin in calibrationStateCommandOutput)
            {
                // Skip over header line
                if (headerLine)
                {
                    headerLine = false;
                    continue;
                }

                // At this point, no need to process any more lines in the calibration state
                if (calibrationPosition >= maxCalibrationSlots)
                {
                    break;
                }

                if (CalibrationLineValid(lin))
                {
                    if (lin.Substring(1, 1) == scope && lin.Substring(2, 1) == aperture && lin.Substring(4, 3) == uvLevel)
                    {
                        return calibrationPosition;
                    }
                }

                calibrationPosition++;
            }

            return -1;
        }

        /// <summary>
        /// Lists, as strings, the slots whose 7-character line lacks an R marker at char 0 or 3;
        /// empty and placeholder lines are not reported. Returns null rather than an empty array
        /// when the output is missing or too short.
        /// </summary>
        public string[] GetInvalidCalibrationSlots(string[] calibrationStateCommandOutput, int maxCalibrationSlots)
        {
            var result = new List<string>();
            var headerLine = true;
            var calibrationPosition = 0;

            if (null == calibrationStateCommandOutput || calibrationStateCommandOutput.Length < maxCalibrationSlots + 1)
            {
                return null;
            }

            foreach (var lin in calibrationStateCommandOutput)
            {
                // Skip over header line
                if (headerLine)
                {
                    headerLine = false;
                    continue;
                }

                // At this point, no need to process any more lines in the calibration state
                if (calibrationPosition >= maxCalibrationSlots)
                {
                    break;
                }

                if (CalibrationLineValid(lin))
                {
                    if (lin.Substring(0, 1) != "R" || lin.Substring(3, 1) != "R")
                    {
                        result.Add(calibrationPosition.ToString());
                    }
                }

                calibrationPosition++;
            }

            return result.ToArray();
        }

        /// <summary>
        /// Earliest TimeStamp among disk records, or null when there are none.
        /// </summary>
        public ICalibration GetOldestCalibration()
        {
            return DiskCalibrations.Values.OrderBy(x => x.TimeStamp).FirstOrDefault();
        }

        /// <summary>
        /// A line counts only if it is exactly 7 characters long and is not the no-data
        /// placeholder.
        /// </summary>
        private static bool CalibrationLineValid(string lin)
        {
            if (string.IsNullOrEmpty(lin) || lin.Length != 7)
            {
                return false;
            }

            return lin != NoData;
        }

        private void DeleteAllCalibrationFiles()
        {
            // Lists entries in the device folder by the serial-number pattern. A missing folder
            // throws out to the caller.
            var calibrationFilesToDelete = Directory.GetFileSystemEntries(_spectroFolder, FileSearchPattern);

            if (!calibrationFilesToDelete.Any())
            {
                return;
            }

            foreach (var file in calibrationFilesToDelete)
            {
                // A failed delete is logged and the loop moves on to the remaining files.
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    _logger.Add(new LogErrorEntry("CalibrationData", "Delete calibrations from disk", ex.Message));
                }
            }
        }

        private void SerializeCalibrationsToDisk()
        {
            foreach (var calibration in DiskCalibrations.Values)
            {
                // Name is prefix + serial + key + .DAT, matching FileSearchPattern so that the
                // next save or load finds it.
                var outputFile = Path.Combine(_spectroFolder, CalibrationStateFilePrefix + _spectroSerialNumber + calibration.AssociatedKey + ".DAT");

                try
                {
                    var settings = new XmlWriterSettings();
                    settings.OmitXmlDeclaration = true;
                    settings.NewLineHandling = NewLineHandling.None;

                    using (var xmlWriter = XmlWriter.Create(outputFile, settings))
                    {
                        // Serializes by the record's runtime type, while loading reads every file
                        // back as Calibration.
                        var serializer = new XmlSerializer(calibration.GetType());
                        serializer.Serialize(xmlWriter, calibration);
                    }

                    Utils.GrantAccess(outputFile);
                }
                catch (Exception ex)
                {
                    // A failure for one record is logged and the remaining records are still
                    // written.
                    _logger.Add(new LogErrorEntry("CalibrationData", "Calibration Serialization", ex.Message));
                }
            }
        }

        private void LoadCalibrationsFromDisk()
        {
            // Clearing first means a failed listing leaves the disk set empty rather than holding
            // stale records.
            DiskCalibrations.Clear();

            try
            {
                var calibrationFilesToRead = Directory.GetFileSystemEntries(_spectroFolder, FileSearchPattern);

                if (!calibrationFilesToRead.Any())
                {
                    return;
                }

                foreach (var calibrationFilePath in calibrationFilesToRead)
                {
                    try
                    {
                        using (var reader = new StreamReader(calibrationFilePath))
                        {
                            using (var xmlReader = XmlReader.Create(reader))
                            {
                                var xmlSerializer = new XmlSerializer(typeof(Calibration));

                                // A file whose key is already loaded makes Add throw. The catch
                                // below logs it and keeps the first record loaded.
                                if (xmlSerializer.Deserialize(xmlReader) is Calibration fileCalibration)
                                {
                                    DiskCalibrations.Add(fileCalibration.AssociatedKey, fileCalibration);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Add(new LogErrorEntry("CalibrationData", "Calibration deserialization", ex.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Add(new LogErrorEntry("CalibrationData", "Load Calibrations from Disk", ex.Message));
            }
        }
    }
}
