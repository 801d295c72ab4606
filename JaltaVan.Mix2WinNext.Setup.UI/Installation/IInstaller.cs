namespace JaltaVan.Mix2WinNext.Setup.UI.Installation
{
    /// <summary>
    /// Installs or uninstalls the Mix2WinNext package through the Burn engine and runs the registered steps after it.
    /// </summary>
    public interface IInstaller
    {
        /// <summary>
        /// Gets a value indicating whether an older Mix2WinNext bundle is upgraded.
        /// </summary>
        bool UpgradeMode { get; }

        /// <summary>
        /// Same as Install(false): the simulator driver is not installed.
        /// </summary>
        void Install();

        void Install(bool installSimulatorDriver);

        /// <summary>
        /// Registered steps run only after an install, never after an uninstall.
        /// </summary>
        void Uninstall();

        /// <summary>
        /// Registers a step to run once the package is applied, in front of the registered steps or after them.
        /// </summary>
        void RegisterStep(InstallationStep step, bool addFirst);
    }
}
