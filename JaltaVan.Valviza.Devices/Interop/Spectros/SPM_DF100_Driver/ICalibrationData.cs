using System.Collections.Generic;

namespace JaltaVan.Valviza.Devices.Interop.Spectros.SPM_DF100_Driver
{
    /// <summary>
    /// Calibration bookkeeping for this driver. It combines calibrations kept on disk with the
    /// calibration state that the device reports through its command output.
    /// </summary>
    public interface ICalibrationData
    {
        /// <summary>
        /// The list of calibrations that have been loaded from disk, this list will only
        /// contain calibrations that were loaded from disk. 
        /// To get a summary of all known calibrations including those reported by the device
        /// use GetHumanReadableCalibrationStatus()
        /// </summary>
        Dictionary<string, ICalibration> DiskCalibrations
        {
            // Only the reference is read-only; the dictionary itself can still be changed by
            // callers.
            get;
        }

        /// <summary>
        /// Adds a calibration to the set kept for disk.
        /// </summary>
        void AddDiskCalibration(ICalibration calibration);

        void SaveCalibrations();
        /// <summary>
        /// forceReloadFromDisk defaults to false, so a plain call does not force the disk to be
        /// reread.
        /// </summary>
        void SyncCalibrationData(bool forceReloadFromDisk = false);

     
        /// <summary>
        /// Return a list of HumanReadableCalibrations taking into account 
        /// calibrations that have expired or are not available
        /// </summary>
        /// <returns></returns>
        Dictionary<string, string> GetHumanReadableCalibrationStatus();

        /// <summary>
        /// maxCalibrationSlots is the number of calibration slots on the device, as in
        /// GetCalibrationPosition.
        /// </summary>
        void ConstructActualCalibrations(string[] calibrationStateCommandOutput,
                                         int maxCalibrationSlots);
        
        /// <summary>
        /// retrieves the position of the calibration by scanning the calibration 
        /// output for a calibration that matches the given parameters
        /// </summary>
        /// <param name="calibrationStateCommandOutput"></param>
        /// <param name="scope">SCI or SCI+SCE</param>
        /// <param name="aperture"></param>
        /// <param name="maxCalibrationSlots">max number of calibration slots available on the measurement device</param>
        /// <param name="uvFilter"></param>
        /// <returns></returns>
        int GetCalibrationPosition(string[] calibrationStateCommandOutput,
                                   string scope,
                                   string aperture,
                                   int maxCalibrationSlots,
                                   int uvFilter);

        /// <summary>
        /// Gets the set of calibration slots that are considered to be invalid
        /// The following causes a calibration to be invalidated
        /// - unexpected presence
        /// - unexpected absence
        /// - de mismatch
        /// - expired
        /// </summary>
        /// <param name="calibrationStateCommandOutput"></param>
        /// <param name="maxCalibrationSlots">max number of calibration slots available on the measurement device</param>
        /// <returns></returns>
        string[] GetInvalidCalibrationSlots(string[] calibrationStateCommandOutput,
                                            int maxCalibrationSlots);

        /// <summary>
        /// Returns the oldest known calibration.
        /// </summary>
        ICalibration GetOldestCalibration();
    }
}
