namespace JaltaVan.Mix2WinNext.Setup.UI.Enums
{
    /// <summary>
    /// The triggers that move the installer's state machine from screen to screen.
    /// </summary>
    public enum InstallerTriggers
    {
        InitWelcome,
        /// <summary>
        /// Installer fires it instead of Applied when a restart is required.
        /// </summary>
        RequireReboot,
        JumpToDowngrade,
        JumpToUninstall,
        Continue,
        Install,
        Uninstall,
        Close,
        Back,
        Applied,
        /// <summary>
        /// Fired by Installer when planning, applying or any registered step fails.
        /// </summary>
        Crash,
        WelcomeNext,
        LicenseAccepted,
        LoadProfile,
        AppliedProfile,
        SelectBrands,
        AppliedBrands,
        V18ServicesDisabled
    }
}
