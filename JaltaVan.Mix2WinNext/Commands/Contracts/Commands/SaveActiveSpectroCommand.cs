namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    /// <summary>
    /// Command to make a spectro the active one.
    /// </summary>
    public class SaveActiveSpectroCommand : IM2WNCommand
    {
        /// <summary>
        /// The spectro is named by a string that is not checked here.
        /// </summary>
        public SaveActiveSpectroCommand(string spectroName)
        {
            this.SpectroName = spectroName;
        }

        public string SpectroName { get; }
    }
}
