namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    /// <summary>
    /// Command to register a used anti-counterfeit code.
    /// </summary>
    public class AddUsedAntiCounterfitCodeCommand : IM2WNCommand
    {
        /// <summary>
        /// The code string is stored unchanged, with no trimming or null check.
        /// </summary>
        public AddUsedAntiCounterfitCodeCommand(string antiCounterfitCode)
        {
            this.AntiCounterfitCode = antiCounterfitCode;
        }

        public string AntiCounterfitCode { get; }
    }
}
