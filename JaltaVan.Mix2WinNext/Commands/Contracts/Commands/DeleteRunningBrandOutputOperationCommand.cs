namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    /// <summary>
    /// Command to delete the running brand output operation of a brand.
    /// </summary>
    public class DeleteRunningBrandOutputOperationCommand : IM2WNCommand
    {
        /// <summary>
        /// The brand is given by name, not id, and the string is stored unchanged.
        /// </summary>
        public DeleteRunningBrandOutputOperationCommand(string mix2WinBrandName)
        {
            this.Mix2WinBrandName = mix2WinBrandName;
        }

        public string Mix2WinBrandName { get; }
    }
}
