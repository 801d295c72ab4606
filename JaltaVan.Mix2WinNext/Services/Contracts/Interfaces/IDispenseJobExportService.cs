namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Entities.Dispense;

    /// <summary>
    /// Defines interface that exports DispenserCommands for Flink and NovaFlow for DispenseJobs.
    /// </summary>
    public interface IDispenseJobExportService
    {
        /// <summary>
        /// Creates DispenseCommand for a given IHistoryUdcpDispenseJob and finalizes this command. Further to this the DispenseCommand is handed over to UDCP.
        /// </summary>
        /// <param name="dispenseJob">the dispenseJob.</param>
        Task CreateFlinkDispenseCommandAsync(IHistoryUdcpDispenseJob dispenseJob);

        /// <summary>
        /// Creates NavFlowDispenseCommand for a given IHistoryUdcpDispenseJob and finalizes this command. Further to this the DispenseCommand is handed over to UDCP.
        /// </summary>
        /// <param name="dispenseJob">the dispenseJob.</param>
        /// <param name="skipCreateDelivery">when true, the method will skip creating a delivery in MixToWinNext. Useful when exporting a PaintSwap to NovaFlow.</param>
        Task CreateNovaFlowDispenseCommandAsync(IHistoryUdcpDispenseJob dispenseJob, bool skipCreateDelivery = false);
    }
}
