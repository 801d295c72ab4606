using System;
using JaltaVan.Valviza.Devices.Interop.Communications;
using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Settings;
using JaltaVan.Valviza.Devices.Interop.Logging;

namespace JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing
{
    /// <summary>Interface for the film applicator drivers.</summary>
    public interface IFilmApplicatorDriver: IDisposable
    {
        /// <summary>Get the film applicator type of the hardware.</summary>
        Enumerations.FilmApplicatorDeviceTypes DeviceType { get; }
    
        /// <summary>Get the firmware version of the device.</summary>
        string Firmware { get; }								
    	
        /// <summary>Get the serial number of the device.</summary>
        string SerialNumber { get; }
    	
        /// <summary>Get the current instruction if any (from Lab), zero-length if no text.</summary>
        string Instruction { get; }								
    	
        /// <summary>Get verbose instruction Id, 0 if last result was benign.</summary>
        int InstructionID { get; }							
    	
        /// <summary>Get the current instruction picture (if any) associated with the current stage as file-reference (*.wmf), zero-length if no picture. This method can be called repetitively.</summary>
        string InstructionPicture { get; }
    	
        /// <summary>Get verbose picture Id, 0 if last result was benign.</summary>
        int InstructionPictureID { get; }							
    	
        /// <summary>Get whether current instruction is display-only (i.e. device continues after the instruction was displayed).</summary>
        bool InstructionShowOnly { get; }							
    	
        /// <summary>Get whether instruction and instruction picture should be displayed when they are set</summary>
        bool ShowInstruction { get; }

        /// <summary>Get verbose error Id, 0 if last result was benign.</summary>
        int LastErrorID { get; }								
    	
        /// <summary>Get verbose error message, zero-length if last result was benign.</summary>
        string LastError { get; }									
    	
        /// <summary>Query the device about device specific capabilities.</summary>
        IFilmApplicatorFeatures Features { get; }						
    	
        /// <summary>Gets/Sets the settings of the film applicator.</summary>
        IFilmApplicatorSettings Settings { get; set; }

        /// <summary>Initiate a connection with the device (preferably after Abort).</summary>
        /// <returns>Integer that indicates the result of the init procedure.</returns>
        Enumerations.InitResult Init(IDeviceLogger logger, IConnectionDevice injectedDevice = null);														
    
        /// <summary>Abort Init, Initialize, Release or Run.</summary>
        void Abort();												

        /// <summary>Try connecting with the film applicator.</summary>
        IFilmApplicatorCommandResult Connect();							

        /// <summary>Get the current status of the device.</summary>
        /// <returns>A film applicator status result that contains the current device status.</returns>
        IFilmApplicatorStatus GetCurrentStatus();
    
        /// <summary>Initialize the hardware of the device for the specified stage.</summary>
        /// <param name="stage">Stage to initialize the hardware for.</param>
        /// <returns>Integer that indicates the result of the initialization procedure.</returns>
        Enumerations.HardwareInitializeResult Initialize(Enumerations.InitStage stage);	
        
        /// <summary>Checks if the device requires to be initialized (or re-initialized).</summary>
        /// <returns>True if the device requires initialization otherwise false.</returns>
        bool RequiresInitialization();									

        /// <summary>Checks if the device is in remote (external) control mode.</summary>
        bool IsDeviceInRemoteControlMode();

        /// <summary>Run the device.</summary>
        /// <param name="stage">The stage to run the device to.</param>
        /// <returns>Integer that indicates the result of the run procedure.</returns>
        Enumerations.RunResult Run(Enumerations.RunStage stage);				

        /// <summary>Jog the device to a new position.</summary>
        /// <param name="absolutePositionMuMeter">The position in micrometer.</param>
        /// <param name="manually">Indicates of the position was set manually.</param>
        /// <returns>A result indicating whether the jog succeeded.</returns>
        IFilmApplicatorCommandResult JogToPosition(int absolutePositionMuMeter, bool manually = false);

        /// <summary>Close the connection with the film applicator hardware.</summary>
        void Disconnect();										

        /// <summary>Instruct the device to turn on or off the clamp.</summary>
        /// <param name="newState">Indicates the new clamp state.</param>
        /// <returns>Result of the action that was performed.</returns>
        IFilmApplicatorCommandResult SetClampState(Enumerations.ClampStates newState);		
        
        /// <summary>Instruct the device to turn on or off the vacuum pump.</summary>
        /// <param name="newState">Indicates the new vacuum pump state.</param>
        /// <returns>Result of the action that was performed.</returns>
        IFilmApplicatorCommandResult SetVacuumPumpState(Enumerations.OperationalStates newState);	// spm_DeviceSetVacuumPump
        
        /// <summary>Instruct the device to turn on or off the vacuum valve.</summary>
        /// <param name="newState">Indicates the new vacuum valve state.</param>
        /// <returns>Result of the action that was performed.</returns>
        IFilmApplicatorCommandResult SetVacuumValveState(Enumerations.OperationalStates newState);	// spm_DeviceSetVacuumValve

        /// <summary>Instruct the device to set a new temperature for the heated bed.</summary>
        /// <param name="newTemperatureCelcius">The new temperature to set the heated bed to.</param>
        /// <returns>Result of the action that was performed.</returns>
        IFilmApplicatorCommandResult SetHeatedBedTemperature(double newTemperatureCelcius);	// spm_DeviceSeHeatedBedTemperature

        /// <summary>Query the device about is operational state.</summary>
        /// <param name="full">
        /// Indicates of the device should be checked fully. 
        /// If not full then the only result returned by the function is either ‘Operational’ of ‘NotConnected’.
        /// </param>
        /// <returns>Result of the action that was performed.</returns>
        Enumerations.DeviceOperationalStates OperationalState(bool full);
    } // IFilmApplicatorDriver
}
