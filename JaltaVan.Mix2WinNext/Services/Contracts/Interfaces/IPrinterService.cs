namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using JaltaVan.Mix2WinNext.Entities.Dispense;

    /// <summary>
    /// Interface for printing the specified <code> IUdcpDispenseJob </code> job.
    /// </summary>
    public interface IPrinterService
    {
        /// <summary>
        /// Prints the specified job.
        /// </summary>
        /// <param name="dispenseJob">The dispense job.</param>
        void Print(IUdcpDispenseJob dispenseJob);

        /// <summary>
        /// Prints the specified template path.
        /// </summary>
        /// <param name="templatePath">The template path.</param>
        /// <param name="dispenseJob">The job.</param>
        void Print(string templatePath, IUdcpDispenseJob dispenseJob);

        /// <summary>
        /// Prints the specified job.
        /// </summary>
        /// <param name="templatePath">The path to the xml template to use for printing.</param>
        /// <param name="dispenseJob">The dispense job.</param>
        /// <param name="additionalRemark">An additional remark for the PrintDocument</param>
        void Print(string templatePath, IUdcpDispenseJob dispenseJob, string additionalRemark);

        /// <summary>
        /// Prints the specified job with an additional remark
        /// </summary>
        /// <param name="dispenseJob">The dispense job.</param>
        /// <param name="additionalRemark">An additional remark for the PrintDocument</param>
        void Print(IUdcpDispenseJob dispenseJob, string additionalRemark);
    }
}
