namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using JaltaVan.Mix2WinNext.Entities.Dispense;

    /// <summary>
    /// Defines the interface that exports DispenseJobs that are dispensed and handled by MixToWinNext when an ERP-system is enabled on this installation.
    /// </summary>
    public interface IERPExportService
    {
        /// <summary>
        /// Reacts to a DispenseJob being dispensed and passed to MixToWinNext on this installation.
        /// </summary>
        /// <param name="dispenseJob">The job that was dispensed.</param>
        void OnJobDispensed(IUdcpDispenseJob dispenseJob);
    }
}
