using Valviza.Interop;
using JaltaVan.Valviza.Devices.Interop.Interfacing;
namespace JaltaVan.Valviza.Devices.Interop.Interfacing
{
    /// <summary>Interface of Spectrophotometer parameters</summary>
    public interface ISpectroParameters
    {
        /// <summary>
        /// Gets/Sets the path where the measurements are logged to.
        /// </summary>
        string LogMeasurementsPath { get; set; }
        /// <summary>
        /// Returns if the device is automaticaly detecting aperture plates.
        /// </summary>
        bool AperturePlateDetection { get; }		
        
        /// <summary>
        /// Gets/Sets the type of the aperture type to be used by the device.
        /// </summary>
        ParameterEnumerations.ApertureTypes ApertureType { get; set; }

        /// <summary>
        /// Gets/Sets if the device should force black during calibration.
        /// </summary>
        bool CalibrateForceBlack { get; set;}

        /// <summary>
        /// Gets/Sets whether the device operates in CaRMA mode.
        /// </summary>
        bool CaRMAMode { get; set;}

        /// <summary>
        /// Gets/Sets the connection device class.
        /// </summary>
        ParameterEnumerations.ConnectionDeviceClasses ConnectionDeviceClass { get; set;}

        /// <summary>
        /// Gets/Sets the connection device Id.
        /// </summary>
        string ConnectionDeviceId { get; set;}

        /// <summary>
        /// Gets/Sets the connect trials on each connect action.
        /// </summary>
        int ConnectionTrials { get; set;}

        /// <summary>
        /// Gets/Sets whether the device should be force reloaded when selected.
        /// </summary>
        bool ForceReloadOnSelect { get; set;}
        
        /// <summary>
        /// Fetch the last error encountered by the device should an operation
        /// show an error. 
        /// </summary>
        string LastErrorData { get; }

        /// <summary>
        /// Gets/Sets the folder path for where the logging results should be located/written to.
        /// </summary>
        string LoggingFolder { get; set;}						

        /// <summary>
        /// Gets/Sets the log level for this device.
        /// </summary>
        LogLevel LogLevel { get; set;}						
	
        /// <summary>
        /// Gets/Sets whether the device should log its measurement readings.
        /// </summary>
        bool LogMeasurements { get; set;}						
	
        /// <summary>
        /// Gets/Sets the device measurement identification separated by carriage returns (cr/lf).
        /// the measurement information is implmenentation specific all the specialized
        /// drivers will return a builtin readable default value.
        /// </summary>
        string MeasurementId { get; set;}							
        
        /// <summary>
        /// Gets/Sets whether the device should be set to measure using an UV Filter.
        /// </summary>
        bool MeasureUsingUvFilter { get; set;}						

        /// <summary>
        /// Gets/Sets the plate calibration reference.
        /// </summary>
        string PlateCalRef { get; set;}						
            
        /// <summary>
        /// Gets/Sets the platecalref path if there is a reference to use.
        /// </summary>
        string PlateCalRefPath { get; set;}				
    
        /// <summary>
        /// Gets/Sets the information related to the base message identification of
        /// the spectro instance.
        /// </summary>
        int SpectroBaseMessageId { get; set;}						
	
        /// <summary>
        /// Gets/Sets the information related to the base bitmap identification of
        /// the spectro instance.
        /// </summary>
        int SpectroBasePictureId { get; set;}						
	
        /// <summary>
        /// Class Identifier for which geometry the device supports.
        /// </summary>
        string SpectroGeometry { get; set;}							

        /// <summary>
        /// Gets/Sets the serial number of the spectro device to accept.
        /// </summary>
        string SpectroSerialNumber { get; set;}						
        
        /// <summary>
        /// Gets/Sets the class identifier for which type of spectro device class
        /// to use when it comes to measuring using this device.
        /// </summary>
        string SpectroType { get; set;}							

        /// <summary>
        /// Gets/Sets whether the device should operate in SCE mode when it comes to
        /// measurement.
        /// </summary>
        bool UseSceMeasurement { get; set;}						
        
        /// <summary>
        /// Gets/Sets whether the device should auto detect the com-port its placed on.
        /// </summary>
        bool AutoDetectPort { get; set;}						

        /// <summary>
        /// Gets/Sets whether QC uses wet measurements. Update is documented to copy every member
        /// from the new parameters, so each implementation's Update must copy this flag as well.
        /// Otherwise a parameter refresh keeps the old value without any error.
        /// </summary>
        bool QcUseWetMeasurements { get; set; }

        /// <summary>
        /// Updates all the interface members from the specified newSpectroParameters.
        /// </summary>
        /// <param name="newSpectroParameters">The input interface to draw from.</param>
        void Update(ISpectroParameters newSpectroParameters);
    }
}
