namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to save a running brand output operation.
    /// </summary>
    public class SaveRunningBrandOutputOperationCommand : IM2WNCommand
    {
        /// <summary>
        /// The operation entity is kept by reference. Deleting it later takes the brand name
        /// instead.
        /// </summary>
        public SaveRunningBrandOutputOperationCommand(RunningBrandOutputOperation operation)
        {
            this.Operation = operation;
        }

        public RunningBrandOutputOperation Operation { get; }
    }
}
