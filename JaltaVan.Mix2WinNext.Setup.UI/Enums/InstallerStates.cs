namespace JaltaVan.Mix2WinNext.Setup.UI.Enums
{
    /// <summary>
    /// The screens (states) of the installer's state machine.
    /// </summary>
    public enum InstallerStates
    {
        /// <summary>
        /// The state machine is created in this state.
        /// </summary>
        Initial,
        Welcome,
        ShowLicense,
        Installation,
        Applying,
        SelectProfile,
        ApplyingProfile,
        SelectBrands,
        ApplyingBrands,
        DisableV18Services,
        Complete,
        Incomplete,
        RequireReboot,
        Obsolete,
        /// <summary>
        /// When the dispatcher ends in this state, Run does not call Engine.Quit.
        /// </summary>
        Closing,
        SimpleInstallation
    }
}
