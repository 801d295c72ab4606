namespace JaltaVan.Valviza.Devices.Spectros.Interfacing.SerialInterface
{
    /// <summary>Internal calibration steps of a serial spectro driver.</summary>
    public enum CalibrateStageEx
    {
        /// <summary>
        /// Idle is the first member and the default value, so an unassigned field of this type
        /// starts at Idle.
        /// </summary>
        Idle,
        Execute,
        Black
    }

    /// <summary>Internal measurement steps of a serial spectro driver.</summary>
    public enum MeasureStageEx
    {
        Execute,
        End
    }

    /// <summary>Internal reset steps of a serial spectro driver.</summary>
    public enum ResetStageEx
    {
        WakeUp,
        Reinitialize
    }
}
