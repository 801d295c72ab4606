namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.Invoice;

    /// <summary>
    /// Defines interface for calculating the price of IHistoryUdcpJob for a dispenseJob (PaintJob)..
    /// </summary>
    public interface IPriceCalculator
    {
        /// <summary>
        /// Gets the price of IHistoryUdcpJob for a dispenseJob (PaintJob).
        /// </summary>
        /// <param name="job">Job type used for calculation.</param>
        /// <returns>Returns the calculated invoice.</returns>
        Invoice Calculate(IHistoryUdcpDispenseJob job);
    }
}
